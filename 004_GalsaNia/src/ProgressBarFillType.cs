/// <summary>
/// Chooses whether a progress bar fills by scaling or by image fill.
/// </summary>
public enum ProgressBarFillType
{
    Scale,
    FillImage
}
