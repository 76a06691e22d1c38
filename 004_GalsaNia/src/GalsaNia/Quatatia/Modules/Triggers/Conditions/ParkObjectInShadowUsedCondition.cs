/*
 * Trigger condition that subscribes to ParkObjectInShadowUsed during Init and sets Progress to 1
 * or 0 for each message, according to CSV-configured id and type filters. CalcProgress always
 * returns 0.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using System.Collections.Generic;
using System.ComponentModel;
using Assets.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions { 

	public class ParkObjectInShadowUsedCondition :VOCondition {
		
		public ParkObjectInShadowUsedCondition() {

		}
		
		/// <summary>
		/// The getters create empty lists on first read, so the filters are never null.
		/// </summary>
		[TypeConverter(typeof(CSVConverter))]
		public List<string> exclude_types { 
			get {
				if (_exclude_types == null) {
					_exclude_types = new List<string>();
				}
				return _exclude_types; 
			}
			set { _exclude_types = value; } }
		private List<string> _exclude_types;

		[TypeConverter(typeof(CSVConverter))]
		public List<string> exclude_identifiers {
			get {
				if (_exclude_identifiers == null) {
					_exclude_identifiers = new List<string>();
				}
				return _exclude_identifiers;
			}
			set { _exclude_identifiers = value; }
		}
		private List<string> _exclude_identifiers;

		[TypeConverter(typeof(CSVConverter))]
		public List<string> include_identifiers {
			get {
				if (_include_identifiers == null) {
					_include_identifiers = new List<string>();
				}
				return _include_identifiers;
			}
			set { _include_identifiers = value; }
		}
		private List<string> _include_identifiers;


		protected override int CalcProgress() {
			return 0;
		}

		protected override void Init() {
			Subscribe(_bus.Subscribe<ParkObjectInShadowUsed>(OnEntityInShadowUsed));
		}

		/// <summary>
		/// A non-empty include list decides alone, and the exclusions are ignored. Otherwise the
		/// object matches unless its type string or template id is excluded. For example, with no
		/// includes and exclude_types holding the object's type, Progress becomes 0. Each message
		/// overwrites the previous result.
		/// </summary>
		private void OnEntityInShadowUsed(ParkObjectInShadowUsed msg) {
			if (include_identifiers.Count > 0) {
				if (include_identifiers.Contains((string)msg.Entity.Template.Id)) {
					Progress = 1;
				} else {
					Progress = 0;
				}
			} else if (!exclude_types.Contains(msg.Entity.GameEntityType.TypeString) && !exclude_identifiers.Contains((string)msg.Entity.Template.Id)) {
				Progress = 1;
			} else {
				Progress = 0;
			}
		}
	}

}
