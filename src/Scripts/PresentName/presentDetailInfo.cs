/*
 * Holds one PresentInfo on a GameObject as a public serialized field.
 */
using UnityEngine;

public class presentDetailInfo : MonoBehaviour
{
    public PresentInfo info;
}
