/*
 * Empty MonoBehaviour in the Prime31 namespace that defines no behaviour.
 */
using UnityEngine;


namespace Prime31
{
    public class GCEventListener : MonoBehaviour
    {

    }
}
