using UnityEngine;

// A level scene's setting: UseExternalData takes the level's tasks from the data tables (TaskViewModel).
public class InGameData : MonoBehaviour
{
    public bool UseExternalData;
    private static InGameData instance;

    public static InGameData Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<InGameData>();
            }
            return instance;
        }
    }
}
