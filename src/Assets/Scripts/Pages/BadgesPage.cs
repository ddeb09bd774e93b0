/*
 * Runs a page of collectible badges spread over one or more boards. Each visit clears the boards,
 * rebuilds the saved badges from the stored options and, when the navigation argument asks for it,
 * offers up to four random unowned badges in pocket slots. Dropping a badge places it on the board
 * under the drop point (board 0 if none) and clamps it inside that board. Every drop then saves
 * all placed badges, and the first new badge dropped keeps its place while the other offered ones
 * are destroyed. Dragging the slider handle moves the slider layout sideways, and a timed hand
 * animation hints at sliding when board 1 is empty, board 0 holds five badges and no slide has
 * happened yet.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Layout;
using Assets.FenvilorLib.Unity3D.Pages;
using Assets.FenvilorLib.Unity3D.Popup;
using Assets.FenvilorLib.Unity3D.StandardClassesExtended;
using Assets.FenvilorLib.Unity3D.Timer;
using Assets.Scripts.Pages.Badges;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class BadgesPage : PageBase
    {
        /// <summary>
        /// Reference size of the background art; CalculateScaleCoeff fits it to the screen to get
        /// ScaleCoeff.
        /// </summary>
        private readonly Vector2 BackgroundImageSizeDefault = new Vector2(2048f, 1536f);
        /// <summary>
        /// Pool of sprite names "1" to "30" that new badges are drawn from; refilled on every
        /// visit.
        /// </summary>
        private readonly List<string> _allAchivementsNames = new List<string>();
        /// <summary>
        /// Badges offered in the pockets during this visit; emptied by RemoveNewBadges.
        /// </summary>
        private readonly List<Badge> _newBadges = new List<Badge>();
        /// <summary>
        /// Badges placed on boards; this is the list that gets saved.
        /// </summary>
        private readonly List<Badge> _allBadges = new List<Badge>();
        /// <summary>
        /// Base badge size before scaling; multiplied by ScaleCoeff into Badge.MaxAchivementSize.
        /// </summary>
        public Vector2 MaxAchivementSize = new Vector2(200, 130);
        public UIButtonLockable ButtonReset;
        public float ScaleCoeff;
        public List<UIWidget> Boards;
        public BoxCollider SliderHandle;
        public UIWidget SliderLayout;
        public List<GameObject> PocketPositions;
        public NextButtonHint NextButtonHint;
        public UITexture BackgroundImage;
        public GameObject BadgePrefub;
        public Texture HintTexture;

        /// <summary>
        /// The hint timer and storyboard are components on the slider handle, so a new visit can
        /// destroy them to stop a running hint.
        /// </summary>
        private DispatcherTimer _hintTimer;
        private Storyboard _hintAnimation;
        private UIAnchor _anchorSliderHandle;

        protected override void Start()
        {
            base.Start();
            // The anchor is turned off on the first drag so that the layout keeps the position the
            // drag sets by hand.
            _anchorSliderHandle = this.SliderLayout.GetComponent<UIAnchor>();

            var listener = UIEventListener.Get(this.SliderHandle.gameObject);
            listener.onDrag += SliderHandleMove;

            ButtonReset.Click += (sender, args) =>
                {
                    ShowResetPopUp();
                };
        }

        /// <summary>
        /// Cancel only navigates back. Yes hides the reset button, clears the stored progress,
        /// navigates back and destroys every badge object.
        /// </summary>
        private void ShowResetPopUp()
        {
            var popup = CreatePopUp();
            popup.SetButtonsCount(2, false);
            popup.Depth = 40;
            popup.SetTitle("Rewards Reset");
            popup.SetMessage("Are you sure you want to reset the rewards?");
            popup.SetOkButtonLable("Yes");
            popup.SetCancelButtonLable("No");

            var btnCancelClick = popup.CancelButton.GetComponent<UIButtonSimple>();
            btnCancelClick.Click += (sender, args) =>
                {
                    ApplicationBase.NavigationController.GoBack();
                };

            var btnOkClick = popup.OkButton.GetComponent<UIButtonSimple>();
            btnOkClick.Click += (sender, args) =>
                {
                    ButtonReset.gameObject.SetActive(false);
                    Application.AppOptions.ResetBadgesProgress();
                    ApplicationBase.NavigationController.GoBack();
                    RemoveAllBadges();
                };
            
        }

        /// <summary>
        /// Offered badges go first, then placed ones; the _allBadges list itself is cleared on the
        /// next OnNavigatedTo.
        /// </summary>
        private void RemoveAllBadges()
        {
            RemoveNewBadges();
            for (var i = 0; i < _allBadges.Count; i++)
            {
                DestroyImmediate(_allBadges[i].gameObject);
            }
        }

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            Application.MediaPlayer.StartBackgroundMusic();

            //Interupt Sliding Hint
            if(_hintTimer != null)
                Destroy(_hintTimer);
            if(_hintAnimation != null)
                Destroy(_hintAnimation);            
            // ShowSlidingHint names its hand image "Hint hand", which lets a leftover hand from an
            // interrupted hint be found and removed here.
            var oldHintHand = SliderHandle.transform.Find("Hint hand");
            if (oldHintHand != null)
                Destroy(oldHintHand.gameObject);

            var navArg = arg as BadgesPageNavigationArgs;
            // Clearing the list and the board children stops badges from an earlier visit being
            // shown twice when the saved ones are rebuilt.
            _allBadges.Clear();

            foreach (var board in Boards)
            {
                board.gameObject.RemoveAllChild();
            }

            _allAchivementsNames.Clear();
            for (var i = 1; i <= 30; i++)
            {
                _allAchivementsNames.Add(i.ToString());
            }

            // The scale must be known before Badge.MaxAchivementSize is set, and both before any
            // badge is created.
            CalculateScaleCoeff();

            Badge.MaxAchivementSize = MaxAchivementSize * ScaleCoeff;

            ShowOldAchivements();

            NextButtonHint.Stop();
            // The next-button hint stays hidden while new badges are offered; OnDrop turns it back
            // on once one is placed.
            if (navArg != null && navArg.NeedShowNewBades)
            {
                ShowNewAchivements();
                NextButtonHint.gameObject.SetActive(false);
            }
            else
            {
                NextButtonHint.gameObject.SetActive(true);
            }

            var boardOneCnt = _allBadges.Count(b => b.BoardNum == 1);
            var boardZeroCnt = _allBadges.Count(b => b.BoardNum == 0);
            // For example, five saved badges all on board 0, none on board 1 and no slide yet
            // starts the hint; a sixth badge or any drag stops it from showing.
            if (boardOneCnt == 0 && boardZeroCnt == 5 && Application.AppOptions.IsBoardNeverSlided)
            {                
                ShowSlidingHint();
            }
            // Reset is offered only when the stored options hold at least one badge.
            ButtonReset.gameObject.SetActive(Application.AppOptions.GetBadges().Count > 0);
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            // Offered badges that were never dropped are discarded on leaving, so the next visit
            // draws new ones.
            RemoveNewBadges();
        }

        /// <summary>
        /// The layout's x is clamped to the range from 0 to 90% of its width; with width 1000, a
        /// drag to 1200 stops at 900. Any drag also clears IsBoardNeverSlided, which stops the hint
        /// from appearing again.
        /// </summary>
        private void SliderHandleMove(GameObject go, Vector2 delta)
        {
            //move handle
            if (_anchorSliderHandle.enabled)
                _anchorSliderHandle.enabled = false;
            var pos = SliderLayout.transform.localPosition + Vector3.right * delta.x;
            if (pos.x < 0) pos.x = 0;
            if (pos.x > (this.SliderLayout.width*0.9f)) pos.x = this.SliderLayout.width * 0.9f;
            this.SliderLayout.transform.localPosition = pos;
            Application.AppOptions.IsBoardNeverSlided = false;
        }

        private void ShowSlidingHint()
        {
            var mainCamera = UICamera.mainCamera.GetComponent<UICamera>();
            var handImage = NGUITools.AddChild<UITexture>(SliderHandle.gameObject);
            handImage.mainTexture = HintTexture;
            handImage.depth = 95;
            handImage.height = HintTexture.height;
            handImage.width = HintTexture.width;
            handImage.pivot = UIWidget.Pivot.Left;
            handImage.name = "Hint hand";            
            handImage.transform.localScale = new Vector3(1, 1, 1) * ScaleCoeff;
            handImage.transform.localPosition = Vector3.zero;
            handImage.gameObject.SetActive(false);
            
            if (_hintAnimation != null)
                Destroy(_hintAnimation);
            _hintAnimation = SliderHandle.gameObject.AddComponent<Storyboard>();
            //Animation: hand walking
            var startPos = this.SliderLayout.transform.localPosition.x;
            var handAnim = new DoubleAnimation
            {
                From = startPos,
                To = handImage.width + startPos,
                Duration = TimeSpan.FromMilliseconds(1300),
                AutoReverse = true,
            };
            handAnim.Tick += v =>
            {
                var posTimed = (float) v;
                this.SliderLayout.transform.localPosition = new Vector3(posTimed, this.SliderLayout.transform.localPosition.y);
            };
            _hintAnimation.Children.Add(handAnim);

            // When the animation finishes, the hand and storyboard are removed and camera input is
            // turned back on.
            _hintAnimation.Completed += (sender, args) =>
            {
                Destroy(handImage.gameObject);
                Destroy(_hintAnimation);
                mainCamera.enabled = true;
            };


            if(_hintTimer!=null)
                Destroy(_hintTimer);
            // After 1000 ms the timer turns off camera input, starts the animation, shows the hand
            // and destroys itself, so it fires only once.
            _hintTimer = SliderHandle.gameObject.AddComponent<DispatcherTimer>();
            _hintTimer.Interval = TimeSpan.FromMilliseconds(1000);
            _hintTimer.Tick += (sender, args) =>
            {
                mainCamera.enabled = false;
                _hintAnimation.Begin();
                handImage.gameObject.SetActive(true);                
                Destroy(_hintTimer);
            };

            _hintTimer.Begin();
        }

        private void ShowNewAchivements()
        {
            // Badges the child already owns are left out, so a saved badge is never offered again.
            var allNotOpenedNums = _allAchivementsNames.Except(_allBadges.Select(b => b.BadgeImage.spriteName)).ToList();
            // After the shuffle, the first unowned names go to pockets in order. With 28 unowned,
            // 4 are offered; with 2 unowned, only 2 are. PocketPositions needs at least four
            // entries.
            allNotOpenedNums.Shuffle();
            for (var i = 0; i < Math.Min(allNotOpenedNums.Count, 4); i++) //4 - count of new achivements
            {
                var newBadgeNum = allNotOpenedNums[i];
                var pocketLayout = PocketPositions[i];
                var badge = Badge.CreateBadge(
                    BadgePrefub,
                    newBadgeNum,
                    pocketLayout);                

                badge.OnDrop += OnDrop;
                this._newBadges.Add(badge);
            }
        }

        private void OnDrop(Vector3 position, Badge badge)
        {
            Application.MediaPlayer.PlaySound("effects/click");

            //Check position and find parent board for badge
            var board = GetBoardNumber(position) ?? 0;
            badge.BoardNum = board; //My be 0 board if we drop not in board           

            var parent = Boards[board];
            badge.transform.parent = parent.transform;

            NormalizePosition(badge, parent);
            // The badge is drawn one depth above its board so the board does not hide it.
            badge.Depth = parent.depth + 1;

            if (badge.IsNew)
            {
                this.NextButtonHint.gameObject.SetActive(true);
                NextButtonHint.Begin(ScaleCoeff);

                // IsNew is cleared before RemoveNewBadges runs, so the badge just placed is kept
                // while the other offered ones are destroyed.
                badge.IsNew = false;
                _allBadges.Add(badge);
                RemoveNewBadges();
            }

            // Saving runs on every drop, including when a badge that is already placed is moved.
            SaveAllBadges();
        }

        private void RemoveNewBadges()
        {
            foreach (var newBadge in _newBadges.Where(newBadge => newBadge.IsNew))
            {
                Destroy(newBadge.gameObject);
            }
            this._newBadges.Clear();
        }

        private void SaveAllBadges()
        {
            // The placed badges are converted to models, and the whole list is written at once.
            var list = _allBadges.Select(b => b.GetBadgeModel()).ToList();
            Application.AppOptions.SaveBadges(list);
        }

        /// <summary>
        /// Shifts the badge so its bounds lie inside the board. If the badge's min x is -520 and
        /// the board's is -500, dx is 20. When the badge is larger than the board, the max checks
        /// run last, so the right or top edge wins.
        /// </summary>
        private void NormalizePosition(Badge badge, UIWidget board)
        {
            var boardBounds = board.CalculateBounds(this.gameObject.transform);

            var sprite = badge.GetComponent<UISprite>();
            var badgeBounds = sprite.CalculateBounds(this.gameObject.transform);

            var dx = 0f;
            var dy = 0f;

            if (badgeBounds.min.x < boardBounds.min.x)
            {
                dx = boardBounds.min.x - badgeBounds.min.x;
            }

            if (badgeBounds.min.y < boardBounds.min.y)
            {
                dy = boardBounds.min.y - badgeBounds.min.y;
            }

            if (badgeBounds.max.x > boardBounds.max.x)
            {
                dx = boardBounds.max.x - badgeBounds.max.x;
            }

            if (badgeBounds.max.y > boardBounds.max.y)
            {
                dy = boardBounds.max.y - badgeBounds.max.y;
            }

            badge.transform.localPosition += new Vector3(dx, dy);
        }

        private int? GetBoardNumber(Vector3 position)
        {
            // The screen position is moved to a screen-centred origin and tested against each
            // board's bounds in the page's space. The first board in list order that contains it
            // wins.
            var dv = position - new Vector3(Screen.width, Screen.height) * 0.5f;
            for (var i = 0; i < Boards.Count; i++)
            {
                var board = Boards[i];
                var bounds = board.CalculateBounds(this.gameObject.transform);

                var contains = bounds.Contains(dv);
                if (contains)
                {
                    return i;
                }
            }
            return null;
        }

        private void ShowOldAchivements()
        {
            var list = Application.AppOptions.GetBadges();
            foreach (var badgeModel in list)
            {
                // Each stored model is rebuilt as a badge on the board list. These badges are also
                // draggable and go straight into _allBadges.
                var badge = Badge.CreateBadge(
                    BadgePrefub,
                    badgeModel,
                    Boards);

                badge.OnDrop += OnDrop;
                this._allBadges.Add(badge);
            }
        }

        private void CalculateScaleCoeff()
        {
            // A uniform scale that makes the reference background fill the current screen.
            ScaleCoeff = Stretch.FindScaleCoefficientUniformToFill(new Vector2(Screen.width, Screen.height), BackgroundImageSizeDefault);
        }
    }
}
