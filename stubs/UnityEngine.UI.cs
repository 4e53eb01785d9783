// Stand-in for Unity's UI module (UnityEngine.UI): Text and Image, with the members that src/ uses.
using System;

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		float fill;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
	}
}
