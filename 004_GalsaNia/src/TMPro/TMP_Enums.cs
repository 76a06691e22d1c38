/*
 * Small TextMeshPro enums, interfaces and structs shared by text layout: caret side, masking,
 * overflow, tags, page and sprite info, font weight pairs and tween targets. The structs hold only
 * public fields and contain no logic. MaskingTypes, TagType, TextRenderFlags and
 * VertexSortingOrder fix their numeric values explicitly.
 */
namespace TMPro
{
	public enum CaretPosition { None, Left, Right }

	public enum Compute_DistanceTransform_EventTypes { Processing, Completed }

	public interface ITextElement
	{
		UnityEngine.Material sharedMaterial { get; }

		void Rebuild(UnityEngine.UI.CanvasUpdate update);

		int GetInstanceID();
	}

	internal interface ITweenValue
	{
		void TweenValue(float floatPercentage);

		bool ignoreTimeScale { get; }

		float duration { get; }

		bool ValidTarget();
	}

	public enum MaskingOffsetMode { Percentage, Pixel }

	public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }

	[System.Serializable]
	public struct TMP_FontWeights
	{
		public TMP_FontAsset regularTypeface;
		public TMP_FontAsset italicTypeface;
	}

	public struct TMP_PageInfo
	{
		public int firstCharacterIndex;
		public int lastCharacterIndex;
		public float ascender;
		public float baseLine;
		public float descender;
	}

	public struct TMP_SpriteInfo
	{
		public int spriteIndex;
		public int characterIndex;
		public int vertexIndex;
	}

	public enum TMP_TextElementType { Character, Sprite }

	public struct TagAttribute
	{
		public int startIndex;
		public int length;
		public int hashCode;
	}

	/// <summary>
	/// Values 1, 2 and 4 are separate bits, so a tag's value kinds can be combined with OR; None is
	/// 0.
	/// </summary>
	public enum TagType { None = 0, NumericalValue = 1, StringValue = 2, ColorValue = 4 }

	public enum TagUnits { Pixels, FontUnits, Percentage }

	public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page }

	/// <summary>
	/// Render sets all eight low bits, while DontRender sets none.
	/// </summary>
	public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }

	public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect }

	public enum VertexSortingOrder { Normal = 0, Reverse = 1, Depth = 2 }

	/// <summary>
	/// Both the tag name and its value are stored as hash codes, and the value also keeps start,
	/// decimal and length indexes.
	/// </summary>
	public struct XML_TagAttribute
	{
		public int nameHashCode;
		public TagType valueType;
		public int valueStartIndex;
		public int valueDecimalIndex;
		public int valueLength;
		public int valueHashCode;
	}
}
