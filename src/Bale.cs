/*
 * Once a trigger on this object touches a collider tagged Bale, a CharacterJoint is added here and
 * connected to the assigned bale's rigidbody.
 */
using UnityEngine;

[System.Serializable]
public class Bale : MonoBehaviour
{
    private CharacterJoint baleJoint;
    public Transform bale;

    public void Start()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Bale")
        {
            baleJoint = gameObject.AddComponent(typeof(CharacterJoint)) as CharacterJoint;
            baleJoint.connectedBody = bale.rigidbody;
        }
    }
}
