using UnityEngine;

/// <summary>
/// Which way the fighter faces; looking right means facing lower z. CharacterMovement turns it.
/// </summary>
public class CharacterRotation : MonoBehaviour
{
    public bool lookingRight;
    [SerializeField]
    private CharacterInformation info;

    void Update()
    {
        info.mainRig.transform.localRotation = Quaternion.Euler(0, lookingRight ? 180 : 0, 0);
    }
}
