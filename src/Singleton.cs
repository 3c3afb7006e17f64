using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance;
    // frame in which the instance went away (scene closing): no new one is made in that frame
    private static int destroyedFrame = -1;

    public static T Instance {
        get {
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null && Time.frameCount != destroyedFrame) {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake() {
        instance = this as T;
        AwakeSingleton();
    }

    protected virtual void AwakeSingleton() {
    }

    protected virtual void OnDestroy() {
        if (instance == this) {
            destroyedFrame = Time.frameCount;
        }
    }
}
