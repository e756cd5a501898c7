// Stand-in for the Unity engine: cameras, renderers, materials, textures, sprites and particle
// systems hold the state the game's scripts set and read; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	// Orthographic only.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		float? fixedaspect;

		// The viewport's own aspect unless set.
		public float aspect {
			get { return fixedaspect ?? rect.width * Screen.width / (rect.height * Screen.height); }
			set { fixedaspect = value; }
		}

		/// <summary>
		/// Uses only the camera's position, where Unity's ScreenToWorldPoint also applies the
		/// camera's rotation; p.z is simply added to the camera's z.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float vx = (p.x - rect.x * Screen.width) / (rect.width * Screen.width);
			float vy = (p.y - rect.y * Screen.height) / (rect.height * Screen.height);
			Vector3 c = transform.position;
			return new Vector3(c.x + (2 * vx - 1) * orthographicSize * aspect, c.y + (2 * vy - 1) * orthographicSize, c.z + p.z);
		}
	}

	public class Shader : Object {
	}

	public class Material : Object {
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader) {
			this.shader = shader;
		}

		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string name) {
			return colors.TryGetValue(name, out Color c) ? c : Color.white;
		}

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}
	}

	public class MaterialPropertyBlock {
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public void SetTexture(string name, Texture value) {
			textures[name] = value;
		}

		public Texture GetTexture(string name) {
			return textures.TryGetValue(name, out Texture t) ? t : null;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		Material instance;
		MaterialPropertyBlock block = new MaterialPropertyBlock();

		// The renderer's own copy of its material, made on first use.
		public Material material {
			get {
				if (instance == null || instance != sharedMaterial) {
					instance = new Material(sharedMaterial);
					sharedMaterial = instance;
				}
				return instance;
			}
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest) {
			dest.textures = new Dictionary<string, Texture>(block.textures);
		}

		public void SetPropertyBlock(MaterialPropertyBlock source) {
			block.textures = new Dictionary<string, Texture>(source.textures);
		}
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class MeshRenderer : Renderer {
	}

	public class ParticleSystemRenderer : Renderer {
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() {
			return (Color[])pixels.Clone();
		}

		/// <summary>
		/// Takes an array of any length, unlike Unity, which rejects one whose length is not width
		/// times height.
		/// </summary>
		public void SetPixels(Color[] colors) {
			pixels = (Color[])colors.Clone();
		}

		public void Apply() {
		}
	}

	public class Sprite : Object {
		public Texture2D texture;

		/// <summary>
		/// Rect and pivot are ignored here; Unity uses them to cut and place the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public enum ParticleSystemStopBehavior { StopEmitting }

	public class ParticleSystem : Component {
		Color startcolor = Color.white;
		public bool isEmitting;

		public struct MinMaxGradient {
			public Color color;

			public static implicit operator MinMaxGradient(Color c) {
				return new MinMaxGradient { color = c };
			}
		}

		// A view onto the system, as in Unity.
		public struct MainModule {
			internal ParticleSystem ps;

			public MinMaxGradient startColor {
				get { return ps.startcolor; }
				set { ps.startcolor = value.color; }
			}
		}

		public MainModule main { get { return new MainModule { ps = this }; } }

		public void Play() {
			isEmitting = true;
		}

		/// <summary>
		/// Both arguments are ignored here, while Unity stops child systems when withChildren is
		/// true.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) {
			isEmitting = false;
		}
	}
}
