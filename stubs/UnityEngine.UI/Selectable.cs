// Stand-ins for uGUI's controls (UnityEngine.UI.Selectable, Button, InputField). A click on a button
// is its handler or onClick.Invoke(); interactable is only kept (as in Unity, code may still invoke
// onClick of a button that is not interactable). An input field keeps the text that code or a test
// puts in it, and tells onValueChanged when it changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // A change of the text, typed or set, tells onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text != value)
                {
                    m_Text = value ?? "";
                    onValueChanged.Invoke(m_Text);
                }
            }
        }
    }
}
