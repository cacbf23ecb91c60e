/*
 * Two MonoBehaviour components that only hold UI element references and declare no behavior.
 */
using UnityEngine;
namespace selnero.sdk
{
    public class FullEditorCtr : MonoBehaviour {
        public UnityEngine.UI.Button bt;
        UnityEngine.UI.Image img;
        UnityEngine.UI.Text txt;
    }
    public class GiftEditorCtr : MonoBehaviour
    {
        public UnityEngine.UI.Text txt;
    }
}
