using UnityEngine;

namespace Code.D.Cleaning.CleanTools
{
    // The bucket: rinses the tool used on it
    public class CleanToolInteractable : MonoBehaviour
    {
        public void Use(CleanTool cleanTool)
        {
            cleanTool.Clean();
            Debug.Log($"{cleanTool.ToolType} rinsed in {name}");
        }
    }
}
