// Stand-in for the Unity engine: the built-in components and assets that the game uses. Nothing is
// drawn; the renderers keep their state for the host to read.
using System;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// Rect and pivot are ignored and the sprite takes the texture's name; Unity's sprite keeps
		/// both.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture.name, texture = texture };
		}
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object { }

	public class AudioClip : Object { }

	public class Renderer : Component
	{
		[SerializeField] bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public Material material;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				var go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			// Rotation and the orthographic flag are ignored, so this is always an unrotated
			// orthographic mapping; Unity projects perspective cameras by their field of view.
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(((p.x - c.x) / (2 * orthographicSize * Aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				var s = Vector3.Scale(transform.lossyScale, size);
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public bool useGravity = true;
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			// Force acts as Impulse and Acceleration as VelocityChange, with mass standing in for
			// inertia; Unity scales Force and Acceleration by the physics time step and divides by
			// the inertia tensor.
			angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? torque / mass : torque;
		}

		internal void Step(float dt)
		{
			if (useGravity) velocity += gravity * dt;
			transform.position += velocity * dt;
			var spin = angularVelocity * (dt / Mathf.Deg2Rad);
			transform.rotation = Quaternion.Euler(spin) * transform.rotation;
		}
	}

	public class ParticleSystem : Component
	{
		// Nothing is drawn, so emitted particles leave no trace.
		public void Emit(int count) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			// Only logs; Unity plays the clip through a temporary audio source at that position.
			Debug.Log("Sound: " + (clip == null ? "(no clip)" : clip.name));
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
