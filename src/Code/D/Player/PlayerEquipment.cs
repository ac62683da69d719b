/*
 * Holds the player's cleaning tools, which Reflex supplies through the [Inject] Construct method,
 * and picks the first one as the current tool.
 */
using System.Collections.Generic;
using System.Linq;
using Code.D.Cleaning.CleanTools;
using Reflex.Attributes;
using UnityEngine;

namespace Code.D.Player
{
    public class PlayerEquipment : MonoBehaviour
    {
        private List<CleanTool> _cleanTools;

        public CleanTool CurrentTool { get; private set; }

        [Inject]
        void Construct(List<CleanTool> cleanTools)
        {
            _cleanTools = cleanTools;
            // CurrentTool is null when the injected list is empty.
            CurrentTool = _cleanTools.FirstOrDefault();
        }
    }
}
