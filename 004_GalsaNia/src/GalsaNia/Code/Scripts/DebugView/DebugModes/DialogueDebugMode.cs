/*
 * Debug mode that lists every entity in the current instance with a DialogueModule and lets
 * dialogues be added to or removed from villagers. UpdateList collects those modules once the
 * instance and dialogue services are ensured, and Filter accepts all of them. Draw handles only
 * modules whose owner has a VillagerDataProvider: it shows the villager template id and a
 * Show/Hide toggle tracked per module. When expanded, all known dialogue templates are split into
 * active ones offered as Remove buttons and inactive ones the villager may own offered as Add
 * buttons. Each button runs a debug command keyed by the villager's data id.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Dialogues;
using GalsaNia.Quatatia.Modules.Dialogues.EntityModules;
using GalsaNia.Quatatia.Modules.Maintenance.Debug;
using GalsaNia.Quatatia.Modules.Villagers.EntityModules;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Code.Scripts.DebugView.DebugModes
{
    public class DialogueDebugMode :
        AbstractListDebugMode<DialogueModule>
    {
        private List<string> _toUnlock = new List<string>();

        private EnsuredService<IFactoryManager> _factories
            = new EnsuredService<IFactoryManager>();

        private EnsuredService<IInstanceManager> _instanceManager
            = new EnsuredService<IInstanceManager>();

        private EnsuredService<IDialogueManager> _dialogues
            = new EnsuredService<IDialogueManager>();

        /// <summary>
        /// Expanded state per module; a module with no entry counts as collapsed.
        /// </summary>
        private Dictionary<DialogueModule, bool> _expanded
            = new Dictionary<DialogueModule, bool>();

        public DialogueDebugMode() {}

        public override DebugViewCategory Category
        {
            get { return DebugViewCategory.Test; }
        }

        public override string Name { get { return "Dialogues"; } }

        public override string Description
        {
            get { return "Allows you to easily (un)lock Dialogues"; }
        }

        #region AbstractListDebugMode<DialogueModule>
        protected override void Draw(DialogueModule t)
        {
            if (t != null)
            {
                if (t.Owner.HasModule<VillagerDataProvider>())
                {
                    // The villager's Data.Id is the key passed to the dialogue commands, while
                    // Template.Id is used only for the heading.
                    var villagerId =
                        (string)t.Owner.GetModule<VillagerDataProvider>()
                            .Data.Id;

                    UnityEngine.GUILayout.Label("---" +
                                                t.Owner.GetModule<VillagerDataProvider>().Template.Id + "---",
                        DebugView.LABEL_STYLE);

                    var show = false;
                    // TryGetValue leaves show false when the module has no entry yet.
                    _expanded.TryGetValue(t, out show);
                    if (UnityEngine.GUILayout.Button(show ? "Hide" : "Show"))
                    {
                        // The toggled value is written back so the state carries over to the next
                        // frame.
                        show = !show;
                        if (!show)
                        {
                            _expanded[t] = false;
                        }
                        else
                        {
                            if (_expanded.ContainsKey(t))
                            {
                                _expanded[t] = true;
                            }
                            else
                            {
                                _expanded.Add(t, show);
                            }
                        }
                    }

                    if (show)
                    {
                        var activeDialogues = new List<VODialogueTemplate>();
                        var inactiveDialogues = new List<VODialogueTemplate>();
                        // Every dialogue template known to DialogueManager is checked against this
                        // villager.
                        foreach (var templEach in
                            (_dialogues.Service as DialogueManager)
                            .Dialogues)
                        {
                            var templ = templEach;
                            // A template counts as active when one of the module's active dialogue
                            // texts has a template with the same Id string; a null
                            // ActiveDialogueTexts makes isActive null, so every template is
                            // treated as inactive.
                            var isActive =
                                t.ActiveDialogueTexts
                                    ?.FirstOrDefault(
                                        each =>
                                            each.DialogueTemplate.Id
                                                .ToString() ==
                                            templ.Id.ToString());

                            if (isActive != null)
                            {
                                activeDialogues.Add(templ);
                            }
                            else if (templ.initial_owner == null ||
                                     templ.initial_owner == villagerId)
                            {
                                inactiveDialogues.Add(templ);
                            }
                        }

                        foreach (var activeDlg in activeDialogues)
                        {
                            if (UnityEngine.GUILayout.Button(
                                "Remove:" + (string)activeDlg.Id, DebugView.BUTTON_STYLE))
                            {
                                var cmd = new DebugCommand(
                                    new RemoveDialogueVariation(villagerId,
                                        (string)activeDlg.Id));
                                cmd.Execute();
                            }
                        }

                        foreach (var inactiveDlg in inactiveDialogues)
                        {
                            if (UnityEngine.GUILayout.Button(
                                "Add:" + (string)inactiveDlg.Id, DebugView.BUTTON_STYLE))
                            {
                                var cmd = new DebugCommand(new
                                    UnlockDialogueVariation(villagerId,
                                        (string)inactiveDlg.Id));
                                cmd.Execute();
                            }
                        }
                    }
                }
            }
        }

        protected override bool Filter(DialogueModule filterObj)
        {
            return true;
        }

        protected override void UpdateList()
        {
            // Until both services are available, the previous list stays unchanged.
            if (!_instanceManager.Ensured || !_dialogues.Ensured)
            {
                return;
            }

            var dialogueModules = new List<DialogueModule>();
            foreach (var each in
                _instanceManager.Service
                    .Current.EntityManager.GetEntities())
            {
                if (each.HasModule<DialogueModule>())
                {
                    dialogueModules.Add(each.GetModule<DialogueModule>());
                }
            }

            // A freshly built list replaces the old one on every successful call.
            _myList = dialogueModules;
        }
        #endregion

        #region AbstractDebugMode
        public override void PrintStaticContent()
        {
            base.PrintStaticContent();
        }

        public override void PrintScrollViewContent()
        {
            base.PrintScrollViewContent();
            if (_toUnlock != null && _toUnlock.Count > 0)
            {
                foreach (var each in _toUnlock)
                {
                    // Each pending villager id is unlocked through an UnlockVillagerVariation
                    // command, and the list is cleared only after the loop because a List cannot
                    // be modified while it is being enumerated.
                    var cmd =
                        new DebugCommand(new UnlockVillagerVariation(each));
                    cmd.Execute();
                    ((object)_myList as List<string>).Remove(each);
                }

                _toUnlock.Clear();
            }
        }
        #endregion
    }
}
