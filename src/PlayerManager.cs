using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public EtherbornUtils.Direction gravity = EtherbornUtils.Direction.Y_Negative;

    /// <summary>
    /// The immediate gravity is the axis closest to the player's down.
    /// </summary>
    public EtherbornUtils.Direction GetGravity(bool takeImmediatePosition)
    {
        if (takeImmediatePosition)
            return EtherbornUtils.CheckClosestGravity(-transform.up);

        return gravity;
    }

    public void SetActivePlayer()
    {
        gameObject.SetActive(true);
    }
}
