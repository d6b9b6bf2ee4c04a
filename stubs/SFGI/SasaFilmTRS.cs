// Stand-in for the camera image effect that SplitCamera drives: it holds its scale and offset and
// draws nothing.
using UnityEngine;

namespace SFGI {
	public class SasaFilmTRS : MonoBehaviour {
		public Vector2 postScale;
		public Vector2 translate;
	}
}
