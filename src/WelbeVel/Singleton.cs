using UnityEngine;

namespace WelbeVel
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T instance;

        protected virtual void Awake()
        {
            instance = this as T;
        }
    }
}
