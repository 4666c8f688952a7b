// The host's part: an animation clip's event as a prefab's Animator holds it (the stand-in Animator plays no
// clips): the named method of the target is called that many seconds after each time the object is enabled.
using System.Collections;
using UnityEngine;

namespace Host
{
    public class ClipEvent : MonoBehaviour
    {
        public Component target;
        public string method;
        public float time;

        void OnEnable() { StartCoroutine(Fire()); }

        IEnumerator Fire()
        {
            yield return new WaitForSeconds(time);
            Program.Invoke(target, target.GetType(), method, new string[0]);
        }
    }
}
