/*
 * Shows the rag tool's dirtiness on the HUD by tinting an image. After injection the widget finds
 * the Tryapka-type tool and subscribes to its CurrentDirtiness, so each change recolors toolImage
 * until OnDestroy ends the subscription.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using R3;
using Reflex.Attributes;
using Code.D.Cleaning.CleanTools;
using UnityEngine.UI;

namespace Code.D.Cleaning.UI
{
    /// <summary>
    /// HUD-representation of a clean tool
    /// </summary>
    public abstract class CleanToolWidget : MonoBehaviour
    {
        public abstract void SetToolDirtiness(float dirtiness);
    }


    public class TryapkaWidget : CleanToolWidget
    {
        [SerializeField] private Image toolImage;
        [SerializeField] private Color cleanToolColor;
        [SerializeField] private Color dirtyToolColor;

        private System.IDisposable _disposable;


        [Inject]
        void Construct(List<CleanTool> cleanTools)
        {
            Debug.Log("InjectingWidget");
            // SingleOrDefault throws if more than one tool has the Tryapka type; with none,
            // nothing is subscribed and the image keeps its initial color.
            var tryapka = cleanTools.SingleOrDefault(x => x.ToolType == CleanToolType.Tryapka);

            if (tryapka == null)
                return;

            _disposable = tryapka.CurrentDirtiness.Subscribe(SetToolDirtiness);
        }

        void OnDestroy()
        {
            _disposable?.Dispose();
        }


        public override void SetToolDirtiness(float dirtiness)
        {
            // Color.Lerp clamps dirtiness to 0..1: 0 gives cleanToolColor, 1 gives dirtyToolColor,
            // and 0.5 gives their midpoint.
            toolImage.color = Color.Lerp(cleanToolColor, dirtyToolColor, dirtiness);
        }
    }
}
