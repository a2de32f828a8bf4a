/*
 * Public helpers that grant a reward through GameManager, delete all PlayerPrefs and reload the
 * scene, or fill a stat to its maximum.
 */
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NotFinalVersionAddMoney : MonoBehaviour
{
    public void AddMoney(int count)
    {
        GameManager.Instance.Reward(count);
    }

    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        // Restarts the same scene, chosen by its loaded index.
        SceneManager.LoadScene(Application.loadedLevel);
    }

    public void Refill(StatAbility stat)
    {
        stat.Value = stat.maxValue;
    }

    private void Update()
    {
    }
}
