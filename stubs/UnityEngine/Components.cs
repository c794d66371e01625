// Stand-in of the Unity components and assets that src/ reads: they hold values and draw nothing,
// play nothing and simulate nothing. Not Unity.
namespace UnityEngine {

	public class Texture2D : Object {
		public Texture2D(int width, int height) {
		}
	}

	public class Mesh : Object {
	}

	public class AudioClip : Object {
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Material {
		public Color color;
		public Texture2D mainTexture;
	}

	public class Renderer : Component {
		public Material material = new Material();

		// Each copy gets its own material, as renderer.material gives in Unity.
		internal override Component Copy() {
			Renderer copy = (Renderer) base.Copy();
			copy.material = new Material { color = material.color, mainTexture = material.mainTexture };
			return copy;
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	// Its shape is a unit square around the object's position (see Physics.Raycast).
	public class Collider : Component {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;

		public void Play() {
			Debug.Log("sound: " + (clip == null ? "none" : clip.name));
		}
	}

	public class ParticleSystem : Component {
		public Color startColor;
		public bool loop;
	}
}
