using Code.D.Cleaning;
using UnityEngine;

namespace Code.Game.TestingLevel
{
    // Sits on the level's root: the level's Cleanables are under it
    public class TestingLevelData : MonoBehaviour
    {
        public Cleanable[] Cleanables => GetComponentsInChildren<Cleanable>();
    }
}
