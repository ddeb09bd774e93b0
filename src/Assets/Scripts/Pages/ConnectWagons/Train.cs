/*
 * Shows one locomotive of a row: it loads the train picture, sizes it and its letter sprite by the
 * graphic coefficient, and keeps the letter it carries. TrainLine gives it a per-picture layout
 * through SetContainer, reads ConnectX to work out where the wagon couples, and moves it away from
 * StartXPosition during the departure animation.
 */
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts.Pages.ConnectWagons
{
    public class Train : MonoBehaviour
    {
        public float StartXPosition;
        public UIWidget LetterContainer;
        public UISprite Letter;

        private UITexture trainTexture;

        /// <summary>
        /// Horizontal distance from this train's x position to its coupling point. TrainLine
        /// subtracts it for the left train and adds it for the right one when it clamps the wagon.
        /// </summary>
        public float ConnectX;

        private char letter;

        private void Awake()
        {
            trainTexture = gameObject.GetComponent<UITexture>();
        }

        public void SetView(string imagePath)
        {
            var texture = ResourcesWrapper.Load(imagePath, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
            trainTexture.mainTexture = texture;

            var c = GraphicCoefficient.GetCoefficient();
            // The widget size is the pixel size divided by the coefficient, truncated. A 600 px
            // wide texture with coefficient 2 gives width 300.
            trainTexture.width = (int)(texture.width / c);
            trainTexture.height = (int)(texture.height / c);
        }

        public void SetLetter(char letter)
        {
            this.letter = letter;
            Letter.spriteName = letter.ToString();

            var c = GraphicCoefficient.GetCoefficient();
            Letter.width = (int)(Letter.GetAtlasSprite().width / c);
            Letter.height = (int)(Letter.GetAtlasSprite().height / c);
        }

        public char GetLetter()
        {
            return letter;
        }

        public void MoveToStart()
        {
            // Only x is reset. y is kept, and z becomes 0 because the two-argument Vector3 is
            // used.
            transform.localPosition = new Vector3(StartXPosition, transform.localPosition.y);
        }

        public void SetContainer(TrainParams trainParams)
        {
            LetterContainer.transform.localPosition = trainParams.LetterPosition;
            LetterContainer.width = (int)trainParams.ContainerSize.x;
            LetterContainer.height = (int)trainParams.ContainerSize.y;
            ConnectX = trainParams.ConnectX;
        }
    }
}
