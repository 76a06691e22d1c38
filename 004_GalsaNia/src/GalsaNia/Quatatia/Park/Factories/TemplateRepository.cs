/*
 * Holds the templates of one kind in a list and finds them by linear search on Id. The list is set
 * once through SetTemplates, and ClearTemplates empties it so that a later SetTemplates takes
 * effect.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.ValueObjects;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Park.Factories
{
    public class TemplateRepository<TTemplate> where TTemplate : VOParkObjectTemplate
    {
        /// <summary>
        /// Stays null until SetTemplates runs; the lookups iterate it directly, so they need it set
        /// first.
        /// </summary>
        protected List<TTemplate> templates;

        public TemplateRepository()
        {
        }

        public TTemplate GetTemplate(string id)
        {
            foreach (var template in templates)
            {
                if (template.Id == id)
                    return template;
            }
            return null;
        }

        public IEnumerable<TTemplate> GetTemplates()
        {
            return templates;
        }

        public TTemplate GetTemplateByType(string gameObjectType)
        {
            foreach (var template in templates)
            {
                // Matches the argument against the template Id, the same field that GetTemplate
                // compares.
                if (template.Id.Equals(gameObjectType))
                {
                    return template;
                }
            }
            return null;
        }

        internal void SetTemplates(IEnumerable<TTemplate> newTemplates)
        {
            // A non-empty list is never replaced, so a second call is ignored unless
            // ClearTemplates ran in between. When it does apply, the incoming sequence is copied
            // into a new list.
            if (templates == null || templates.Count == 0)
                templates = newTemplates.ToList();
        }

        internal void ClearTemplates()
        {
            if (templates != null)
                templates.Clear();
        }

        private void UpdateOrExtendTemplates(List<TTemplate> oldTemplates, IEnumerable<TTemplate> newTemplates)
        {
            var updatedTemplates = new List<TTemplate>();

            foreach (var template in oldTemplates)
            {
                var newTemplate = newTemplates.FirstOrDefault(t => t.Id == template.Id);
                if (newTemplate != null)
                {
                    Reflection.CopyProperties(newTemplate, template);
                    updatedTemplates.Add(template);
                }
            }

            oldTemplates.RemoveAll(t => newTemplates.FirstOrDefault(u => u.Id == t.Id) == null);

            var newTemplatesToAdd = newTemplates.Where(t => updatedTemplates.FirstOrDefault(u => u.Id == t.Id) == null);
            oldTemplates.AddRange(newTemplatesToAdd);
        }
    }
}
