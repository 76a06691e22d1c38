/*
 * Base MonoBehaviour for test components. DrawEditor draws an optional Init button and a start
 * button. Subclasses override the hooks, the button label and the extra-editor method.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Test
{
    public class TestClass : MonoBehaviour
    {
        public TestClass()
        {
        }

        protected virtual bool _initNeeded
        {
            get{ return true; }
        }	

        protected virtual string _testbuttonname
        {
            get { return "Start Test"; }
        }

        public virtual void Init()
        {
        }

        public virtual void StartTest()
        {
        }

        /// <summary>
        /// The Init button appears only when _initNeeded is true, and each button calls its virtual
        /// hook on the frame it is clicked.
        /// </summary>
        public virtual void DrawEditor()
        {
            if (_initNeeded)
            {
                if (GUILayout.Button("Init"))
                {
                    Init();
                }
            }

            if (GUILayout.Button(_testbuttonname))
            {
                StartTest();
            }
        }

        public virtual void DrawAdditionalEditor()
        {
        }
    }
}
