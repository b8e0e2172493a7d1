using UnityEngine;

/// <summary>
/// A button of the scene, as NGUI's UIButton with its onClick: a press calls the target's method,
/// and a held button calls its release method when it is let go.
/// </summary>
public class SceneButton : MonoBehaviour
{
    public MonoBehaviour target;
    public string method;
    public string release;
}
