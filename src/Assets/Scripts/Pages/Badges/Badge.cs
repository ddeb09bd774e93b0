/*
 * Implements a draggable badge sprite. Drag messages move the image by the drag delta, pressing
 * lifts it to depth 80, and releasing raises OnDrop with the last touch position. The owner then
 * decides where the badge lands. Static factories instantiate the prefab under a parent and fit
 * the sprite within MaxAchivementSize with a uniform scale. They mark it either as new or as
 * restored from a saved BadgeModel. GetBadgeModel turns the current sprite, position and board
 * back into a model.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Layout;
using UnityEngine;

namespace Assets.Scripts.Pages.Badges
{
    public class Badge : MonoBehaviour
    {
        /// <summary>
        /// Shared size bound read by every CreateBadge call, so it must be set before badges are
        /// built.
        /// </summary>
        public static Vector2 MaxAchivementSize;
        public UISprite BadgeImage;

        /// <summary>
        /// Null for badges created new; GetBadgeModel records such a badge on board 1.
        /// </summary>
        public int? BoardNum;
        public bool IsNew;

        public event Action<Vector3, Badge> OnDrop;

        public int Depth
        {
            set { BadgeImage.depth = value; }
        }

        private void OnDrag(Vector2 delta)
        {
            BadgeImage.transform.localPosition += (Vector3) delta;
        }

        public BadgeModel GetBadgeModel()
        {
            var position = BadgeImage.transform.localPosition;
            return new BadgeModel(BadgeImage.spriteName, position.x, position.y, BoardNum ?? 1);
        }

        private void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                BadgeImage.depth = 80;
            }
            else
            {
                // OnDrop is raised with no null check, so a handler must be attached before the
                // first release.
                OnDrop((Vector3)UICamera.lastTouchPosition, this);
            }
        }

        public static Badge CreateBadge(UnityEngine.Object badgePrefub, BadgeModel badgeModel, List<UIWidget>  boards)
        {
            // The saved BoardNumber indexes boards directly, so it must be a valid index into the
            // list.
            var badge = CreateBadge(badgePrefub, badgeModel.Name, new Vector3(badgeModel.X, badgeModel.Y), boards[badgeModel.BoardNumber].gameObject, badgeModel.BoardNumber);
            badge.IsNew = false;
            return badge;
        }

        public static Badge CreateBadge(UnityEngine.Object badgePrefub, string imageName, GameObject parent)
        {
            var badge = CreateBadge(badgePrefub, imageName, Vector3.zero, parent);
            badge.IsNew = true;
            return badge;
        }

        private static Badge CreateBadge(UnityEngine.Object badgePrefub, string imageName, Vector3 position, GameObject parent, int? boardNum = null)
        {
            var go = UnityEngine.Object.Instantiate(badgePrefub) as GameObject;
            // Returns null when the prefab does not instantiate as a GameObject.
            if (go == null)
            {
                return null;
            }
            go.transform.parent = parent.transform;

            var badge = go.GetComponent<Badge>();

            badge.BadgeImage.spriteName = imageName;

            var badgeImageSprite = badge.BadgeImage.atlas.GetSprite(imageName);
            var applyedScale = new Vector3(badgeImageSprite.width, badgeImageSprite.height);
            // The sprite's native size is scaled by one coefficient on both axes, e.g. 0.5 turns
            // 200x100 into 100x50; results are truncated to int.
            var scaleCoeff = Stretch.FindScaleCoefficientUniform(MaxAchivementSize, applyedScale);
            badge.BadgeImage.width = (int)(applyedScale.x * scaleCoeff);
            badge.BadgeImage.height = (int)(applyedScale.y * scaleCoeff);

            badge.BadgeImage.transform.localPosition = position;
            badge.BadgeImage.transform.localScale = Vector3.one;
            // One above the parent widget's depth so it draws over its board; the parent must
            // carry a UIWidget.
            badge.BadgeImage.depth = parent.GetComponent<UIWidget>().depth + 1;
            badge.BoardNum = boardNum;

            var boxColider = badge.GetComponent<BoxCollider>();
            boxColider.isTrigger = true;

            return badge;
        }
    }
}
