/*
 * Loads the combat skill list from the server and serves it to the rest of the game, and attaches
 * each skill to its matching product template. GetRequest supplies a template request for
 * Combat/getCombatSkills without caching; its callback stores the result and only then registers
 * this manager as a product info handler. From then on, GetExtensionData hands each product
 * template the skill whose ProductId matches the template id. Skill lookups need the request to
 * have completed, because _combatSkills stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Combat.Skills.Actions;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Combat.Skills {
	/// <summary>
	/// Responsible for combat skill processing and establishing the link to the product manager.
	/// </summary>
	public class SkillManager : InitializableService, ISkillManager, IProductTemplateExtender, ITemplateRequester {
		public override int PriorityNum { get { return _productManager.PriorityNum - 1; } } // Before ProductManager
		/// <summary>
		/// Null until the template request callback runs; also replaced on every later callback.
		/// </summary>
		private VOCombatSkill[] _combatSkills;
		private IProductManager _productManager;

		public SkillManager(IMessageBus messageBus, IProductManager productManager) : base(messageBus) { 
			_productManager = productManager;
		}

		protected override void InitializeSelf() {
			IsInitializedSelf = true;
		}

		protected override void DeInitializeSelf() {

		}

		/// <summary>
		/// Needs the skills to be loaded, since FirstOrDefault on a null array throws; returns null
		/// when no id matches.
		/// </summary>
		public ICombatSkill GetSkill(string id) {
			return _combatSkills.FirstOrDefault(skill => skill.Id == id);
		}

		public ICombatSkill GetBaseSkill() {
			return GetSkill("base_attack");
		}

		/// <summary>
		/// Returns null before the skills are loaded.
		/// </summary>
		public IEnumerable<ICombatSkill> GetSkills() {
			return _combatSkills; 
		}

		public ITemplateRequest GetRequest() {
			var request = new TemplateRequest<VOCombatSkill[]>((result, cached) => {
				_combatSkills = result;
				// Registration happens after _combatSkills is set, so extension lookups from the
				// product manager can find skills.
				_productManager.RegisterProductInfoHandler(this);
			} , "Combat", "getCombatSkills", DBCache.Table.DontCache);
			return request;
		}

		public bool UseCache() {
			return false;
		}

		/// <summary>
		/// The skill object itself is the extension; both ids are compared as strings, and a
		/// template with no matching skill gets null.
		/// </summary>
		public IProductTemplateExtension GetExtensionData(IProductTemplate template, JToken data) {
			if (_combatSkills == null) {
				return null;
			}
			var result = _combatSkills.FirstOrDefault(s => s.ProductId == (string)template.Id);
			return result;
		}

		/// <summary>
		/// User products get no extension from this manager.
		/// </summary>
		public IUserProductExtension GetExtensionData(IUserProduct product, JToken data)
		{
			return null;
		}

		public IUserProductExtension GetExtensionData(IUserProduct product, IProductTemplate template, Newtonsoft.Json.Linq.JObject token)
		{
			return null;
		}

		public void ProductAmountChanged(VOUserProduct product, int oldCount, int newCount)
		{
		}
	}
}
