// The host's part: a Button's persistent onClick call as a scene or prefab holds it (target component,
// method name, optional argument). It is serialized, so Instantiate copies it and points the target at the copy.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public class OnClickCall : MonoBehaviour
    {
        public Component target;
        public string method;
        public string arg;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => Program.Invoke(target, target.GetType(), method, arg == null ? new string[0] : new[] { arg }));
        }
    }
}
