/*
 * Panel whose only behaviour is hiding its own game object when closed.
 */
using UnityEngine;

public class RewardFailedGUI : MonoBehaviour {
    public void CloseRewardFailedGUI()
    {
        this.gameObject.SetActive(false);
    }
}
