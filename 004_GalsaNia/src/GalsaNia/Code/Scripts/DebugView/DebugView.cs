/*
 * Singleton MonoBehaviour that hosts every debug mode in an in-game IMGUI panel. Awake scans its
 * own assembly and creates each concrete AbstractDebugMode subclass that has a public
 * parameterless constructor. It then appends the index mode, sorts the modes by category and
 * selects the index. Each frame, Update is passed to every mode. The panel is toggled by F11,
 * joystick button 9 or a three-finger hold, and the shoulder buttons step through modes. OnGUI
 * draws the header, then the current mode's static content, then its scroll content.
 * OptionsCollection and the DebugOption types provide a grouped menu that can be navigated with
 * keys or a pad and filtered by text.
 */
using GalsaNia.Code.Scripts.DebugView.DebugModes;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Code.Scripts.DebugView {

    public class DebugView : MonoBehaviour {

        private const int WIDTH = 500;

        /// <summary>
        /// Created on the first OnGUI call, because GUI.skin can only be read inside OnGUI. Modes
        /// that use these styles see null before then.
        /// </summary>
        public static GUIStyle BUTTON_STYLE;
        public static GUIStyle LABEL_STYLE;

        public static DebugView Instance { get; private set; }

        public IEnumerable<AbstractDebugMode> Modes {
            get { return _modes; }
        }

        public OrderType Order { get; private set; }

        private bool _enabled;
        /// <summary>
        /// Position in _modes, not a stable id. Every switch goes through Hide on the old mode,
        /// then Show on the new one.
        /// </summary>
        private int _currentMode;

        private List<AbstractDebugMode> _modes = new List<AbstractDebugMode>();
        private Vector2 _scrollPos = Vector2.zero;
        private Texture2D _bgTexture = null;
        private GUIStyle _bgStyle = null;

        /// <summary>
        /// Also a member of _modes. It is appended last in CreateViews and is where every sort
        /// returns.
        /// </summary>
        private IndexDebugMode _index;

        private string _currentSnapshotDescription = string.Empty;
        private string _currentSnapshotToken;
        private int _snapshotUiDelay = 0;
        private bool _inputEnabled = true;

        /// <summary>
        /// A second DebugView destroys only its own component and leaves the first one in charge.
        /// </summary>
        public void Awake() {
            if (DebugView.Instance != null) {
                GameObject.Destroy(this);
            }
            else {
                Debug.Log("Awake Debug View!");
                DontDestroyOnLoad(this);
                Instance = this;
                CreateViews();
                OrderModes(OrderType.Category);
                if (_index != null) {
                    _index.RebuildOptions();
                    SetMode(_index);
                }
            }
        }

        /// <summary>
        /// The category key is category times 10000 plus priority. Category 2 with priority 99
        /// gives 20099, so modes group by category and sort by priority within it, as long as
        /// priorities stay below 10000. OrderBy is stable, so ties keep their previous order.
        /// </summary>
        private void OrderModes(OrderType order) {
            Order = order;
            switch (order) {
                case OrderType.Category: {
                        _modes = _modes.OrderBy(m => ((int)m.Category)*10000+m.Priority).ToList();
                        break;
                    }
                case OrderType.Priority: {
                        _modes = _modes.OrderBy(m => (m.Priority)).ToList();
                        break;
                    }
                case OrderType.Name: {
                        _modes = _modes.OrderBy(m => (m.Name)).ToList();
                        break;
                    }
            }
            // After any re-sort, the index options are rebuilt and the index mode is selected
            // again.
            _index.RebuildOptions();
            SetMode(_index);
        }

        private void CreateViews() {
            Type AbstractView = typeof(AbstractDebugMode);

            _index = new IndexDebugMode(this);

            // GetConstructor with an empty type array finds only public parameterless instance
            // constructors. Modes without one are skipped silently.
            foreach (Type t in this.GetType().Assembly.GetTypes()) {
                if (t.IsSubclassOf(AbstractView) && !t.IsAbstract && t.GetConstructor(new Type[0])!=null)
                {
                    _modes.Add((AbstractDebugMode)Activator.CreateInstance(t));
                }
            }


            // The index mode is built above with a reference to this view and appended after the
            // scan.
            _modes.Add(_index);
        }

        public void Update() {
            // Every mode is updated, including hidden ones, along with whether the panel is open.
            _modes.ForEach(mode =>
            {
                mode.Update(_enabled);
            });

            if (Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKeyDown(KeyCode.F11)) {
                ToggleEnable();
            }

            // The coroutine is started once and _touchRoutine is never cleared, so it runs for the
            // life of this component.
            if (Input.touchCount == 3 && _touchRoutine == null) {
                _touchRoutine = StartCoroutine(TouchToggle());
            }

            if (_enabled) {
                if (Input.GetKeyDown(KeyCode.JoystickButton4)) {
                    PreviousMode();
                }
                if (Input.GetKeyDown(KeyCode.JoystickButton5)) {
                    NextMode();
                }
            }
        }

        private Coroutine _touchRoutine;

        /// <summary>
        /// Counts time while exactly three touches are held and resets it for any other count. Past
        /// 2 seconds it toggles and starts counting again, so a 5-second hold toggles twice, at
        /// about 2 and 4 seconds.
        /// </summary>
        private IEnumerator TouchToggle() {
            float touchTime = 0;
            while (true) {
                if (Input.touchCount == 3) {
                    touchTime += Time.deltaTime;
                }
                else {
                    touchTime = 0;
                }

                if (touchTime > 2) {
                    ToggleEnable();
                    touchTime = 0;
                }
                yield return null;
            }
        }

        public void OnGUI() {
            if (BUTTON_STYLE == null) {
                BUTTON_STYLE = new GUIStyle(GUI.skin.button) {
                    fontSize = 20,
                    fixedHeight = 40
                };
            }
            if (LABEL_STYLE == null) {
                LABEL_STYLE = new GUIStyle(GUI.skin.label) {
                    fontSize = 20,
                };
            }

            if (_enabled)
            {
                GUILayout.BeginVertical(GUILayout.Width(WIDTH));
                // The flag flips even when no DPad is found. Only the first DPad found is enabled
                // or disabled.
                if (GUILayout.Button(_inputEnabled ? "Disable DPAD" : "Reanable DPAD", BUTTON_STYLE))
                {
                    _inputEnabled = !_inputEnabled;
                    var dpad = GameObject.FindObjectOfType<DPad>();
                    if (dpad != null)
                    {
                        dpad.enabled = _inputEnabled;
                    }
                }

                GUILayout.BeginVertical(GetBackgroundStyle());
                GUILayout.BeginHorizontal(GetBackgroundStyle());

                // "<<" jumps straight back to the index mode.
                if (_index != null && GUILayout.Button("<<", GUILayout.Width(50), GUILayout.Height(50))) {
                    SetMode(_index);
                }
                if (GUILayout.Button("<", GUILayout.Width(50), GUILayout.Height(50))) {
                    PreviousMode();
                }
                if (GUILayout.Button(">", GUILayout.Width(50), GUILayout.Height(50))) {
                    NextMode();
                }

                // The sort buttons appear only while the index mode is current.
                if (_modes[_currentMode] == _index) {
                    if (GUILayout.Button("▼ Cat", GUILayout.Width(60), GUILayout.Height(50))) {
                        OrderModes(OrderType.Category);
                    }
                    if (GUILayout.Button("▼ Name", GUILayout.Width(60), GUILayout.Height(50))) {
                        OrderModes(OrderType.Name);
                    }
                    if (GUILayout.Button("▼ Prio", GUILayout.Width(60), GUILayout.Height(50))) {
                        OrderModes(OrderType.Priority);
                    }
                }
                
                GUILayout.Label(_modes[_currentMode].Name, LABEL_STYLE);

                GUILayout.EndHorizontal();

                GUILayout.Label(_modes[_currentMode].Description);

                GUILayout.EndVertical();





                // Static content sits above the scroll view and stays put. Only the mode's scroll
                // content scrolls.
                _modes[_currentMode].PrintStaticContent();


                _scrollPos = GUILayout.BeginScrollView(_scrollPos, GetBackgroundStyle());

                _modes[_currentMode].PrintScrollViewContent();

                GUILayout.EndScrollView();

                GUILayout.EndVertical();
            }
        }

        /// <summary>
        /// Gizmos are drawn only for the current mode and only while the panel is open.
        /// </summary>
        public void OnDrawGizmos() {
            if (_enabled) {
                _modes[_currentMode].DrawGizmos();
            }
        }

        /// <summary>
        /// Toggling the panel also shows or hides the current mode, so modes can subscribe and
        /// release state with the panel.
        /// </summary>
        private void ToggleEnable() {
            _enabled = !_enabled;
            if (_enabled)
                _modes[_currentMode].Show();
            else
                _modes[_currentMode].Hide();
        }

        private void NextMode() {
            _modes[_currentMode].Hide();
            // Wraps to the first mode. With 5 modes, (4 + 1) % 5 = 0.
            _currentMode = (_currentMode + 1) % _modes.Count;
            _modes[_currentMode].Show();
        }

        private void PreviousMode() {
            _modes[_currentMode].Hide();
            // Count is added before subtracting so the operand never goes negative. At 0 with 5
            // modes, (0 + 5 - 1) % 5 = 4.
            _currentMode = (_currentMode + _modes.Count - 1) % _modes.Count;
            _modes[_currentMode].Show();
        }

        /// <summary>
        /// A 1x1 grey texture at 70% alpha, built once and shared by every panel section.
        /// </summary>
        protected GUIStyle GetBackgroundStyle() {
            if (_bgTexture == null) {
                _bgTexture = new Texture2D(1, 1);
                _bgTexture.SetPixel(0, 0, new Color(0.7f, 0.7f, 0.7f, 0.7f));
                _bgTexture.Apply();
            }

            if (_bgStyle == null) {
                _bgStyle = new GUIStyle();
                _bgStyle.normal.background = _bgTexture;
            }

            return _bgStyle;
        }

        /// <summary>
        /// The mode passed in must be in _modes, since its position is looked up by reference.
        /// </summary>
        internal void SetMode(AbstractDebugMode mode) {
            _modes[_currentMode].Hide();
            _currentMode = _modes.IndexOf(mode);
            _modes[_currentMode].Show();
        }

        public enum OrderType {
            Category,
            Priority,
            Name,
        }
    }

    /// <summary>
    /// A flat list of options, each tagged with a group name. Only options whose group equals
    /// _currentGroup are drawn or navigated. _currentGroup starts as null, so options added without
    /// a group form the starting view. Group options switch the view by running an action that
    /// changes _currentGroup.
    /// </summary>
    public class OptionsCollection {

        /// <summary>
        /// An index into the full list, not into the visible group.
        /// </summary>
        private int _currentIndex;
        private string _currentGroup;
        private List<DebugOption> _options;

        public string CurrentGroup {
            get { return _currentGroup; }
        }

        public OptionsCollection() {
            _currentIndex = 0;
            _options = new List<DebugOption>();
        }

        public void AddHeader(string text, string group = null) {
            _options.Add(new DebugOption(text, group));
        }

        public void AddOption(string text, Action action, string group = null) {
            _options.Add(new SelectableDebugOption(text, action, group));
        }

        public void AddGroupOption(string text, string fromGroup, string toGroup) {
            // The action switches group and resets the index to 0. When activated through Update,
            // the index is then moved to the new group's first entry.
            AddOption(text, () => { _currentGroup = toGroup; _currentIndex = 0; }, fromGroup);
        }

        internal void AddFilter(string text, string group) {
            _options.Add(new FilterDebugOption(text, group));
        }

        public void Update() {
            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.JoystickButton2)) {
                _currentIndex = NextInGroup();
            }

            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.JoystickButton3)) {
                _currentIndex = PreviousInGroup();
            }

            // The group is saved before activation so that a group change can be detected and the
            // selection repositioned.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0)) {
                var previousGroup = _currentGroup;
                _options[_currentIndex].Activate();
                if (previousGroup != _currentGroup) {
                    _currentIndex = FirstInGroup();
                }
            }
        }

        /// <summary>
        /// Returns 0 when the current group has no options.
        /// </summary>
        int FirstInGroup() {
            for (int i = 0; i < _options.Count; i++) {

                if (_options[i].Group == _currentGroup) {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Does not wrap. With group entries at 1, 4 and 7, going down from 4 gives 7, and from 7
        /// the selection stays at 7.
        /// </summary>
        int NextInGroup() {
            for (int i = _currentIndex + 1; i < _options.Count; i++) {
                if (_options[i].Group == _currentGroup) {
                    return i;
                }
            }
            return _currentIndex;
        }

        /// <summary>
        /// Mirrors NextInGroup going upward. At the group's first entry, the selection stays put.
        /// </summary>
        int PreviousInGroup() {
            for (int i = _currentIndex - 1; i >= 0; i--) {
                if (_options[i].Group == _currentGroup) {
                    return i;
                }
            }
            return _currentIndex;
        }

        /// <summary>
        /// A filter option applies its text only to the options after it in list order, because
        /// filter is read as the loop reaches it. Earlier options and the filter row itself are
        /// always drawn. An empty filter shows everything. Matching is ordinal and case-sensitive.
        /// </summary>
        public void PrintScrollViewContent() {
            GUILayout.BeginVertical();
            string filter = string.Empty;
            for (int i = 0; i < _options.Count; i++) {
                if (_options[i].Group == _currentGroup) {
                    if (_options[i] is FilterDebugOption) {

                        filter = (_options[i] as FilterDebugOption).Filter;

                        _options[i].Print(_currentIndex == i);
                    }
                    else if (string.IsNullOrEmpty(filter) || _options[i].Text.Contains(filter)) {
                        _options[i].Print(_currentIndex == i);
                    }
                }
            }


            GUILayout.EndVertical();
        }

        /// <summary>
        /// The index is reset, but the current group is kept, so newly added options must include
        /// that group to be visible.
        /// </summary>
        internal void Clear() {
            _options.Clear();
            _currentIndex = 0;
        }
    }

    /// <summary>
    /// A plain label option. Activate does nothing, so activating a header has no effect.
    /// </summary>
    public class DebugOption {
        protected string _text;
        protected string _group;

        public string Group {
            get { return _group; }
        }
        public string Text {
            get { return _text; }
        }


        public DebugOption(string text, string group) {
            _text = text;
            _group = group;
        }

        public virtual void Print(bool selected) {
            if (selected) {
                SetBackgroundColor(Color.green);
            }
            GUILayout.Label(_text, DebugView.LABEL_STYLE);

            if (selected)
            {
                RestoreBackgroundColor();
            }
        }

        public virtual void Activate() {
            
        }

        /// <summary>
        /// Holds the colour to restore. Because it is nullable, a Restore without a prior Set does
        /// nothing.
        /// </summary>
        Color? previousColor = null;

        /// <summary>
        /// Changes GUI.contentColor, which tints the text of the controls drawn next.
        /// </summary>
        protected void SetBackgroundColor(Color color) {
            previousColor = GUI.contentColor;
            GUI.contentColor = color;
        }

        protected void RestoreBackgroundColor()
        {
            if (previousColor.HasValue)
            {
                GUI.contentColor = previousColor.Value;
                previousColor = null;
            }
        }
    }

    /// <summary>
    /// Runs the same action on a mouse click in Print and on a key press through Activate.
    /// </summary>
    public class SelectableDebugOption : DebugOption {

        protected Action _action;

        public SelectableDebugOption(string text, Action action, string group) : base(text, group) {
            _action = action;
        }

        public override void Print(bool selected) {
            if (selected) {
                SetBackgroundColor(Color.yellow);
            }
            if (GUILayout.Button(_text, DebugView.BUTTON_STYLE)) {
                _action();
            }

            if (selected) {
                RestoreBackgroundColor();
            }
        }

        public override void Activate() {
            _action();
        }
    }

    /// <summary>
    /// Draws its label followed by a 300-pixel text field. The typed value is stored on each draw
    /// and read by OptionsCollection in the same pass, so it filters the options that follow it in
    /// the same frame.
    /// </summary>
    public class FilterDebugOption : DebugOption {
        private string _filter = string.Empty;

        public FilterDebugOption(string text, string group)
            : base(text, group) {
        }

        public string Filter {
            get { return _filter; }
        }

        public override void Print(bool selected) {
            base.Print(selected);
            _filter = GUILayout.TextField(_filter, GUILayout.Width(300));
        }
    }
}
