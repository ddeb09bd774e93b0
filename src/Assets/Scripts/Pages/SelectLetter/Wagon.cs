/*
 * Places a wagon texture at a left, center or right slot. SetState looks the state up in
 * _stateActionMap and runs the matching Show method. That method loads Prefix plus the side's
 * suffix and moves the wagon to the side's offset.
 */
using Assets.FenvilorLib.Unity3D.ResourcesHelpers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Pages.SelectLetter
{
	public class Wagon : MonoBehaviour {
		public string Prefix;
		public string LeftSufix;
		public string CenterSufix;
		public string RightSufix;
		public UnityEngine.Vector3 LeftWagonOffset = new Vector3(-215, 115);
        public UnityEngine.Vector3 CenterWagonOffset = new Vector3(0, 260);
        public UnityEngine.Vector3 RightWagonOffset = new Vector3(215, 120);
        private readonly Dictionary<int, Action<Wagon>> _stateActionMap;
		private UITexture _texture;

		public Wagon()
	    {
            // Only odd states 1, 3 and 5 are mapped. Any other state makes the dictionary lookup
            // in SetState throw KeyNotFoundException.
            _stateActionMap = new Dictionary<int, Action<Wagon>>
				{
					{1, (Wagon wagon) => wagon.ShowLeft()},
					{3, (Wagon wagon) => wagon.ShowCenter()},
					{5, (Wagon wagon) => wagon.ShowRight()}
				};
	    }

		private void Awake()
		{
			_texture = gameObject.GetComponent<UITexture>();
		}

		public void ShowLeft()
		{
			string path = Prefix + LeftSufix;
			// The texture is loaded on every call; this class keeps no cache.
			_texture.mainTexture = ResourcesWrapper.Load(path) as Texture;
			gameObject.transform.localPosition = LeftWagonOffset;
		}

		public void ShowCenter()
		{
			string path = Prefix + CenterSufix;
			_texture.mainTexture = ResourcesWrapper.Load(path) as Texture;
			gameObject.transform.localPosition = CenterWagonOffset;
		}

		public void ShowRight()
		{
			string path = Prefix + RightSufix;
			_texture.mainTexture = ResourcesWrapper.Load(path) as Texture;
			gameObject.transform.localPosition = RightWagonOffset;
		}

		public void SetState(int state)
		{
			_stateActionMap[state](this);
		}
	}
}
