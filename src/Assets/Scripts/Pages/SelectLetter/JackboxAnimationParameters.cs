/*
 * Holds per-box sprite data for the jackbox. A state number selects one of three atlases and a
 * left, center or right sprite prefix, and the atlas texture is loaded from its path on first use.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts.Pages.SelectLetter
{
	public class JackboxAnimationParameters : MonoBehaviour
	{
		public string Prefix;
        public AtlasData[] _atlases;
        private readonly List<string> _prefixes;

	    public JackboxAnimationParameters()
	    {
            _prefixes = new List<string>
				{
					"left",
					"center",
					"right"
				};
	    }

        public UIAtlas GetAtlasByState(int state)
        {
			// States pair up by integer division: 1 and 2 use index 0, 3 and 4 use index 1, and 5
			// and 6 use index 2.
			if (_atlases[(state-1)/2].Atlas.spriteMaterial.mainTexture == null)
			{
				_atlases[(state - 1) / 2].Atlas.spriteMaterial.mainTexture = ResourcesWrapper.Load(_atlases[(state - 1) / 2].Path) as Texture;
			}

            return _atlases[(state - 1) / 2].Atlas;
        }

		public string GetSpritePrefix(int state)
		{
			return Prefix + "_" + _prefixes[(state - 1) / 2] + "_";
		}

		[Serializable]
		public struct AtlasData
		{
			public UIAtlas Atlas;
			public string Path;

            public AtlasData(UIAtlas _atlas, string _path)
            {
                Atlas = _atlas;
                Path = _path;
            }
		}
	}
}
