// Stand-in for the Unity engine: textures, materials, renderers, cameras, lights, render settings
// and particle systems. They keep their state and draw nothing.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask = -1;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach(Camera cam in Object.FindObjectsOfType(typeof(Camera)))
				{
					if(cam.enabled && cam.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		// The ray from the camera through a screen point in pixels, inside the camera's viewport rect.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = ((position.x - rect.x * Screen.width) / w * 2f - 1f) * tan * w / h;
			float y = ((position.y - rect.y * Screen.height) / h * 2f - 1f) * tan;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;

		public bool isPlaying { get; private set; }

		// Like Unity, these act on the child particle systems too.
		public void Play()
		{
			foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{
				p.isPlaying = true;
			}
		}

		public void Stop()
		{
			foreach(ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			{
				p.isPlaying = false;
			}
		}

		// There are no particles to remove.
		public void Clear()
		{
		}

		// Simulating leaves the systems paused.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach(ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this })
			{
				p.isPlaying = false;
			}
		}
	}
}
