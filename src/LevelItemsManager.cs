using UnityEngine;

public class LevelItemsManager : MonoBehaviour
{
    public GameObject[] itemPartsPlus = new GameObject[0];

    /// <summary>
    /// The Game+ item parts show only in Game+.
    /// </summary>
    public void PrepareItems()
    {
        for (int i = 0; i < itemPartsPlus.Length; i++)
            itemPartsPlus[i].SetActive(man.gameDataManager.playingGamePlus);
    }
}
