/*
 * Holds the draggable wagon's letter, sizes its sprite by the graphic coefficient, and resets it
 * to x = 0, midway between the trains. ShowHintAnimation stores a callback and enables the
 * Animator; HintFinished disables it and invokes the stored callback. The callback therefore fires
 * only if HintFinished is called after ShowHintAnimation.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Pages.ConnectWagons
{
    public class Wagon : MonoBehaviour
    {
        public UISprite Letter;
        public BoxCollider BoxCollider;
        public UITexture WagonTexture;

        private char letter;

        public Animator HintAnimation;

        private Action hintCallBack;

        public void SetLetter(char letter)
        {
            this.letter = letter;
            Letter.spriteName = letter.ToString();

            var c = Assets.FenvilorLib.Unity3D.ResourcesHelpers.GraphicCoefficient.GetCoefficient();
            Letter.width = (int)(Letter.GetAtlasSprite().width / c);
            Letter.height = (int)(Letter.GetAtlasSprite().height / c);
        }

        public char GetLetter()
        {
            return letter;
        }

        public void MoveToStart()
        {
            // y is kept, and z becomes 0 because the two-argument Vector3 is used.
            transform.localPosition = new Vector3(0, transform.localPosition.y);
        }

        public void HintFinished()
        {
            // Disabling the Animator ends the hint before control goes back to the page's
            // callback.
            HintAnimation.enabled = false;

            if (hintCallBack != null)
            {
                hintCallBack();
            }
        }

        public void ShowHintAnimation(Action action)
        {
            hintCallBack = action;
            HintAnimation.enabled = true;
        }
    }
}
