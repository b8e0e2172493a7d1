using UnityEngine;

/// <summary>
/// The menu's background, where the demo fighters fight under their AIControllers while it
/// shows.
/// </summary>
public class MenuVisualEffectController : MonoBehaviour
{
    public GameObject visualObject;
    public CharacterInformation[] demoFighters;

    /// <summary>
    /// On the first show every fighter starts afresh; later the fallen ones get up again.
    /// </summary>
    public void Show(bool start)
    {
        visualObject.SetActive(true);

        foreach (CharacterInformation fighter in demoFighters)
        {
            fighter.isDemo = true;
            if (start || !fighter.isAlive)
                fighter.GetComponent<CharacterHealth>().Respawn();
            fighter.DeFreeze();

            AIController ai = fighter.GetComponent<AIController>();
            ai.RegisterEnemies(demoFighters);
            ai.ResetDelay();
        }
    }

    public void Hide()
    {
        visualObject.SetActive(false);
    }
}
