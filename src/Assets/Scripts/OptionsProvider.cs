/*
 * Provides typed persistent settings on top of OptionsProviderBase. Each property reads its key
 * through GetValueOrDefault with a fixed default and writes through Save. They cover train menu
 * state, each game's last letter or task index, intro flags, background music and a speed factor.
 * Badges are stored flattened as a count plus four indexed keys per badge, which GetBadges
 * rebuilds in order. ResetBadgesProgress deletes PlayerPrefs entries directly, appending Value to
 * each key name.
 */
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.LocalStorage;
using Assets.Scripts.Pages.Badges;
using UnityEngine;

namespace Assets.Scripts
{
    public class OptionsProvider : OptionsProviderBase
    {
        /// <summary>
        /// Stored key strings; changing one makes saved values unreachable, so the getter falls
        /// back to its default. Badge names get the index appended, e.g. BadgeX0, BadgeX1.
        /// </summary>
        private const string MenuSelectedTrainName = "MenuSelectedTrain";
        private const string SelectLetter_LastLetterName = "SelectLetter_LastLetter";
        private const string ConnectDots_TaskIndexName = "ConnectDots_TaskIndex";
        private const string TraceLetters_LastLetterName = "TraceLetters_LastLetter";
        private const string SortBoxes_LastLetterName = "SortBoxes_LastLetter";
        private const string ConnectWagons_LastLetterName = "ConnectWagons_LastLetter";
        private const string BadgesCountName = "BadgesCount";
        private const string BadgeImageName = "BadgeImage";
        private const string BadgeXName = "BadgeX";
        private const string BadgeYName = "BadgeY";
        private const string BadgeBoardNumberName = "BadgeBoardNumber";
        private const string MenuEnabledTrain2Name = "MenuEnabledTrain2";
        private const string MenuEnabledTrain3Name = "MenuEnabledTrain3";
        private const string MenuEnabledTrain4Name = "MenuEnabledTrain4";
        private const string MenuEnabledTrain5Name = "MenuEnabledTrain5";
        private const string MenuEnabledTrain6Name = "MenuEnabledTrain6";
        private const string IntroNeedPlay_ConnectDotsName = "ConnectDots_IntroNeedPlay";
        private const string NeedShowNewTrainName = "NeedShowNewTrain";
        private const string SelectLetter_IntroSoundedName = "SelectLetter_IntroSounded";
        private const string SortBoxes_IntroSoundedName = "SortBoxes_IntroSounded";
        private const string IsBoardNeveSlidedName = "IsBoardNeverSlided";
        private const string ConnectWagonsSpeedCoeffName = "ConnectWagonsSpeedCoeff";
        private const string PlayBackgroundMusicName = "PlayBackgroundMusic";

        public bool PlayBackgroundMusic
        {
            // Defaults to true. The cast unboxes, so the stored value must have been saved as a
            // bool.
            get { return (bool)GetValueOrDefault(PlayBackgroundMusicName, true); }
            set { Save(PlayBackgroundMusicName, value); }
        }

        public float ConnectWagonsSpeedCoeff
        {
            // The default is written as 1.0f so the unboxing cast to float matches; a double here
            // would fail the cast.
            get { return (float)GetValueOrDefault(ConnectWagonsSpeedCoeffName, 1.0f); }
            set { Save(ConnectWagonsSpeedCoeffName, value); }
        }

        //Меню выбора поездов
        public int MenuSelectedTrain
        {
            // Train 1 is selected when nothing has been saved.
            get { return (int)GetValueOrDefault(MenuSelectedTrainName, 1); }
            set { Save(MenuSelectedTrainName, value); }
        }

        //Выбор буквы
        public char SelectLetter_LastLetter
        {
            // Each letter game starts at 'a'; the setters store a char, matching the char unboxing
            // on read.
            get { return (char)GetValueOrDefault(SelectLetter_LastLetterName, 'a'); }
            set { Save(SelectLetter_LastLetterName, value); }
        }

        public int ConnectDots_TaskIndex
        {
            get { return (int)GetValueOrDefault(ConnectDots_TaskIndexName, 0); }
            set { Save(ConnectDots_TaskIndexName, value); }
        }

        public char TraceLetters_LastLetter
        {
            get { return (char)GetValueOrDefault(TraceLetters_LastLetterName, 'a'); }
            set { Save(TraceLetters_LastLetterName, value); }
        }

        public char SortBoxes_LastLetter
        {
            get { return (char)GetValueOrDefault(SortBoxes_LastLetterName, 'a'); }
            set { Save(SortBoxes_LastLetterName, value); }
        }

        public char ConnectWagons_LastLetter
        {
            get { return (char)GetValueOrDefault(ConnectWagons_LastLetterName, 'a'); }
            set { Save(ConnectWagons_LastLetterName, value); }
        }

        public bool MenuEnabledTrain2
        {
            // Trains 2 to 6 each start disabled; train 1 has no flag.
            get { return (bool)GetValueOrDefault(MenuEnabledTrain2Name, false); }
            set { Save(MenuEnabledTrain2Name, value); }
        }

        public bool MenuEnabledTrain3
        {
            get { return (bool)GetValueOrDefault(MenuEnabledTrain3Name, false); }
            set { Save(MenuEnabledTrain3Name, value); }
        }

        public bool MenuEnabledTrain4
        {
            get { return (bool)GetValueOrDefault(MenuEnabledTrain4Name, false); }
            set { Save(MenuEnabledTrain4Name, value); }
        }

        public bool MenuEnabledTrain5
        {
            get { return (bool)GetValueOrDefault(MenuEnabledTrain5Name, false); }
            set { Save(MenuEnabledTrain5Name, value); }
        }

        public bool MenuEnabledTrain6
        {
            get { return (bool)GetValueOrDefault(MenuEnabledTrain6Name, false); }
            set { Save(MenuEnabledTrain6Name, value); }
        }

        public bool ConnectDots_IntroNeedPlay
        {
            // The constant's name differs from its stored string "ConnectDots_IntroNeedPlay";
            // defaults to true, so the intro is pending on first run.
            get { return (bool)GetValueOrDefault(IntroNeedPlay_ConnectDotsName, true); }
            set { Save(IntroNeedPlay_ConnectDotsName, value); }
        }

        public int NeedShowNewTrain
        {
            get { return (int)GetValueOrDefault(NeedShowNewTrainName, 0); }
            set { Save(NeedShowNewTrainName, value); }
        }

        //первый интро выбора букв
        public bool SelectLetter_IntroSounded
        {
            // Defaults to false: the intro has not been sounded yet on a fresh install.
            get { return (bool)GetValueOrDefault(SelectLetter_IntroSoundedName, false); }
            set { Save(SelectLetter_IntroSoundedName, value); }
        }

        public bool SortBoxes_IntroSounded
        {
            get { return (bool)GetValueOrDefault(SortBoxes_IntroSoundedName, false); }
            set { Save(SortBoxes_IntroSoundedName, value); }
        }

        public bool IsBoardNeverSlided
        {
            // The stored string is "IsBoardNeverSlided", not the constant's spelling; defaults to
            // true.
            get { return (bool)GetValueOrDefault(IsBoardNeveSlidedName, true); }
            set { Save(IsBoardNeveSlidedName, value); }
        }

        public void SaveBadges(List<BadgeModel> badgeModels)
        {
            // Count is saved first, then entries indexed 0 to Count-1. Saving fewer badges than
            // before leaves the higher-indexed keys stored, but GetBadges reads only up to the new
            // count.
            Save(BadgesCountName, badgeModels.Count);
            for (var i = 0; i < badgeModels.Count; i++)
            {
                var badgeModel = badgeModels[i];
                Save(BadgeImageName + i, badgeModel.Name);
                Save(BadgeXName + i, badgeModel.X);
                Save(BadgeYName + i, badgeModel.Y);
                Save(BadgeBoardNumberName + i, badgeModel.BoardNumber);
            }
        }

        public List<BadgeModel> GetBadges()
        {
            var retval = new List<BadgeModel>();
            // A missing entry comes back as an empty name, zero coordinates and board 0, so a
            // partial store yields placeholder badges rather than an error.
            var count = (int)GetValueOrDefault(BadgesCountName, 0);
            for (int i = 0; i < count; i++)
            {
                var imageName = (string)GetValueOrDefault(BadgeImageName + i, string.Empty);
                var x = (float)GetValueOrDefault(BadgeXName + i, 0.0f);
                var y = (float)GetValueOrDefault(BadgeYName + i, 0.0f);
                var boardNumber = (int)GetValueOrDefault(BadgeBoardNumberName + i, 0);
                var model = new BadgeModel(imageName, x, y, boardNumber);
                retval.Add(model);
            }
            return retval;
        }

        public bool NeedShowTrainMenu()
        {
            // True once any of trains 2 to 6 is enabled; all false (the defaults) gives false.
            return MenuEnabledTrain2 || MenuEnabledTrain3 || MenuEnabledTrain4 || MenuEnabledTrain5 || MenuEnabledTrain6;
        }

        public void ResetBadgesProgress()
        {
            // Keys are deleted as name plus this suffix, e.g. BadgeX0 becomes BadgeX0Value, going
            // straight to PlayerPrefs instead of through the base class.
            const string valueName = "Value";

            // The badge count is read before anything is deleted, so every indexed badge key can
            // still be found.
            var badges = GetBadges();
            for (int i = 0; i < badges.Count; i++)
            {
                PlayerPrefs.DeleteKey(BadgeImageName + i + valueName);
                PlayerPrefs.DeleteKey(BadgeXName + i + valueName);
                PlayerPrefs.DeleteKey(BadgeYName + i + valueName);
                PlayerPrefs.DeleteKey(BadgeBoardNumberName + i + valueName);
            }

            // Each progress setting below goes back to its getter default. PlayBackgroundMusic is
            // not in the list, so the music choice survives the reset.
            PlayerPrefs.DeleteKey(BadgesCountName + valueName);
            PlayerPrefs.DeleteKey(ConnectWagonsSpeedCoeffName + valueName);
            PlayerPrefs.DeleteKey(MenuSelectedTrainName + valueName);
            PlayerPrefs.DeleteKey(SelectLetter_LastLetterName + valueName);
            PlayerPrefs.DeleteKey(ConnectDots_TaskIndexName + valueName);
            PlayerPrefs.DeleteKey(TraceLetters_LastLetterName + valueName);
            PlayerPrefs.DeleteKey(SortBoxes_LastLetterName + valueName);
            PlayerPrefs.DeleteKey(ConnectWagons_LastLetterName + valueName);
            PlayerPrefs.DeleteKey(MenuEnabledTrain2Name + valueName);
            PlayerPrefs.DeleteKey(MenuEnabledTrain3Name + valueName);
            PlayerPrefs.DeleteKey(MenuEnabledTrain4Name + valueName);
            PlayerPrefs.DeleteKey(MenuEnabledTrain5Name + valueName);
            PlayerPrefs.DeleteKey(MenuEnabledTrain6Name + valueName);
            PlayerPrefs.DeleteKey(IntroNeedPlay_ConnectDotsName + valueName);
            PlayerPrefs.DeleteKey(NeedShowNewTrainName + valueName);
            PlayerPrefs.DeleteKey(SelectLetter_IntroSoundedName + valueName);
            PlayerPrefs.DeleteKey(SortBoxes_IntroSoundedName + valueName);
            PlayerPrefs.DeleteKey(IsBoardNeveSlidedName + valueName);
            // Writes the deletions to disk at once.
            PlayerPrefs.Save();
        }
    }
}
