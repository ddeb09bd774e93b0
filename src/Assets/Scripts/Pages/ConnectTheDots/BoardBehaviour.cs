/*
 * Switches a board sprite between "board-<Letter>-on" and "board-<Letter>-off" whenever
 * IsHighlighted changes, checking in FixedUpdate and assigning the sprite only on a change.
 */
using System;
using UnityEngine;
using Assets.Scripts.Pages.ConnectTheDots;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.FenvilorLib.Unity3D.Popup;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Pages.ConnectTheDots
{
    public class BoardBehaviour : MonoBehaviour
    {
        public string Letter;
        public bool IsHighlighted = false;

        private bool _lastIsLighted;
        private UISprite _uiSprite;

        private void Start()
        {
            // Starting from the opposite value forces the first FixedUpdate to apply the correct
            // sprite.
            _lastIsLighted = !IsHighlighted;
            _uiSprite = gameObject.GetComponent<UISprite>();
        }

        private void FixedUpdate()
        {
            if (IsHighlighted != _lastIsLighted)
            {
                if (IsHighlighted)
                    _uiSprite.spriteName = "board-" + Letter + "-on";
                else
                    _uiSprite.spriteName = "board-" + Letter + "-off";
                _lastIsLighted = IsHighlighted;
            }
        }
    }
}
