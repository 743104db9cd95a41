// Stand-in for the game engine (UnityEngine): legacy animation, audio, cameras, physics and rendering components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates a few UnityEngine components in plain C#: animation weights and times advance in
	/// EngineUpdate, audio only tracks time and makes no sound, rendering holds data without
	/// drawing, and physics knows only enabled BoxColliders found by FindObjectsOfType.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		internal float m_targetWeight;
		internal float m_fadeSpeed;

		public string name;
		public float length;
		public bool enabled;
		public float weight;
		public float speed = 1;
		public float time;
		public WrapMode wrapMode;
		public int layer;

		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		/// <summary>
		/// Ignored in this stub, where Unity limits the state to animating that transform and its
		/// children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }

		/// <summary>A fade already heading for the same target keeps its pace.</summary>
		internal void FadeTo(float target, float fadeLength)
		{
			if (fadeLength <= 0) { weight = target; m_fadeSpeed = 0; }
			else if (target != m_targetWeight || m_fadeSpeed <= 0) m_fadeSpeed = Math.Abs(target - weight) / fadeLength;
			m_targetWeight = target;
		}
	}

	/// <summary>The legacy animation component: states by clip name, layers, blends and cross-fades.</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> m_states = new List<AnimationState>();
		List<KeyValuePair<AnimationState, float>> m_queued = new List<KeyValuePair<AnimationState, float>>();
		List<AnimationState[]> m_queuedWaitFor = new List<AnimationState[]>();

		public AnimationClip clip;

		internal override Object CloneObject()
		{
			Animation copy = (Animation)base.CloneObject();
			copy.m_states = new List<AnimationState>();
			foreach (AnimationState s in m_states) copy.AddState(s.name, s.length).wrapMode = s.wrapMode;
			copy.m_queued = new List<KeyValuePair<AnimationState, float>>();
			copy.m_queuedWaitFor = new List<AnimationState[]>();
			return copy;
		}

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_states) if (s.name == name) return s; return null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AddState(newName, clip.length);
			if (this.clip == null) this.clip = clip;
		}

		AnimationState AddState(string name, float length)
		{
			AnimationState s = new AnimationState();
			s.name = name;
			s.length = length;
			m_states.Add(s);
			return s;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState s in m_states)
				if (s != state && s.layer == state.layer) Halt(s);
			state.enabled = true;
			state.FadeTo(1, 0);
			return true;
		}

		static void Halt(AnimationState s) { s.enabled = false; s.time = 0; s.FadeTo(0, 0); }

		public void Stop() { foreach (AnimationState s in m_states) Halt(s); m_queued.Clear(); m_queuedWaitFor.Clear(); }

		public void Blend(string name, float targetWeight) { Blend(name, targetWeight, 0.3f); }
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState state = this[name];
			if (state == null) return;
			state.enabled = true;
			state.FadeTo(targetWeight, fadeLength);
		}

		public void CrossFade(string name, float fadeLength)
		{
			AnimationState state = this[name];
			if (state == null) return;
			foreach (AnimationState s in m_states)
				if (s != state && s.layer == state.layer && s.enabled) s.FadeTo(0, fadeLength);
			state.enabled = true;
			state.FadeTo(1, fadeLength);
		}

		/// <summary>The cross-fade starts once the states now playing on its layer have ended.</summary>
		public void CrossFadeQueued(string name, float fadeLength)
		{
			AnimationState state = this[name];
			if (state == null) return;
			m_queued.Add(new KeyValuePair<AnimationState, float>(state, fadeLength));
			m_queuedWaitFor.Add(m_states.FindAll(s => s.enabled && s.layer == state.layer && s.m_targetWeight > 0 && s != state).ToArray());
		}

		internal override void EngineUpdate(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.length > 0 && s.time >= s.length)
				{
					if (s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) { Halt(s); continue; }
					if (s.wrapMode == WrapMode.ClampForever) s.time = s.length;
				}
				if (s.weight != s.m_targetWeight)
				{
					float step = s.m_fadeSpeed * dt;
					if (s.m_fadeSpeed <= 0 || Math.Abs(s.m_targetWeight - s.weight) <= step) s.weight = s.m_targetWeight;
					else s.weight += Math.Sign(s.m_targetWeight - s.weight) * step;
				}
				if (s.weight <= 0 && s.m_targetWeight <= 0) s.enabled = false;
			}
			for (int i = m_queued.Count - 1; i >= 0; i--)
			{
				if (Array.Exists(m_queuedWaitFor[i], s => s.enabled)) continue;
				KeyValuePair<AnimationState, float> q = m_queued[i];
				m_queued.RemoveAt(i);
				m_queuedWaitFor.RemoveAt(i);
				CrossFade(q.Key.name, q.Value);
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>A silent clip of the given number of samples.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		float m_startTime;
		bool m_playing;

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { m_playing = true; m_startTime = Time.time; }
		public void Stop() { m_playing = false; }

		/// <summary>From Play until the clip's length over pitch has passed, forever when looping.</summary>
		public bool isPlaying
		{
			get { return m_playing && (loop || clip == null || Time.time - m_startTime < clip.length / Math.Abs(pitch)); }
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		/// <summary>The enabled camera on an object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	/// <summary>A box in the object's own space.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal void WorldBounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 w = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_overlaps = new HashSet<KeyValuePair<Collider, Collider>>();

		static List<BoxCollider> Live()
		{
			List<BoxCollider> all = new List<BoxCollider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
				if (((BoxCollider)o).enabled) all.Add((BoxCollider)o);
			return all;
		}

		/// <summary>The nearest solid box of an active object on a layer in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			// Only enabled BoxColliders are tested, where Unity's Raycast also hits spheres,
			// capsules, meshes and other collider types.
			hitInfo = new RaycastHit();
			bool hit = false;
			Vector3 end = ray.origin + ray.direction * distance;
			foreach (BoxCollider box in Live())
			{
				if (box.isTrigger || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 p0 = box.transform.InverseTransformPoint(ray.origin);
				Vector3 p1 = box.transform.InverseTransformPoint(end);
				float tEnter = 0, tExit = 1;
				int axis = -1;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float s = a == 0 ? p0.x : (a == 1 ? p0.y : p0.z);
					float d = (a == 0 ? p1.x : (a == 1 ? p1.y : p1.z)) - s;
					float half = (a == 0 ? box.size.x : (a == 1 ? box.size.y : box.size.z)) * 0.5f;
					if (Math.Abs(d) < 1e-9f) { miss = s < -half || s > half; continue; }
					float t1 = (-half - s) / d, t2 = (half - s) / d;
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
					if (t1 > tEnter) { tEnter = t1; axis = a; }
					tExit = Math.Min(tExit, t2);
					miss = tEnter > tExit;
				}
				if (miss || (hit && tEnter * distance >= hitInfo.distance)) continue;
				Vector3 dir = p1 - p0;
				// A ray that starts inside a box hits it at distance 0 (axis stays -1), with the
				// reversed ray direction as its normal. Unity's Raycast does not detect colliders
				// that contain its origin.
				Vector3 local = axis == 0 ? new Vector3(-Math.Sign(dir.x), 0, 0) : (axis == 1 ? new Vector3(0, -Math.Sign(dir.y), 0) : (axis == 2 ? new Vector3(0, 0, -Math.Sign(dir.z)) : -ray.direction));
				hit = true;
				hitInfo.distance = tEnter * distance;
				hitInfo.point = ray.origin + ray.direction * hitInfo.distance;
				hitInfo.normal = axis < 0 ? local : box.transform.TransformDirection(local).normalized;
				hitInfo.collider = box;
			}
			return hit;
		}

		/// <summary>Sends OnTriggerEnter once when a trigger box starts to overlap another box.</summary>
		internal static void CheckTriggers()
		{
			List<BoxCollider> all = Live();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (BoxCollider trigger in all)
			{
				if (!trigger.isTrigger) continue;
				Vector3 amin, amax;
				trigger.WorldBounds(out amin, out amax);
				foreach (BoxCollider other in all)
				{
					if (other == trigger || other.gameObject == trigger.gameObject) continue;
					Vector3 bmin, bmax;
					other.WorldBounds(out bmin, out bmax);
					// Overlap is tested on the world-space axis-aligned bounds of each box's
					// corners, so rotated boxes can count as touching before their faces meet.
					// Unity tests the true shapes and needs a Rigidbody on one side, which is not
					// checked here.
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, other);
					now.Add(pair);
					// Only the trigger's own object gets OnTriggerEnter, and OnTriggerStay and
					// OnTriggerExit are never sent. Unity also calls OnTriggerEnter on the other
					// collider's object and sends those two messages as well.
					if (!s_overlaps.Contains(pair)) trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
				}
			}
			s_overlaps = now;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Packs the textures in rows with the padding between them; each one's rectangle in UV space, in the given order.</summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			// Only the layout is computed here: no pixels are copied and makeNoLongerReadable is
			// ignored, unlike Unity, which fills this texture with the packed images.
			float scale = 1;
			while (true)
			{
				Rect[] pixels = new Rect[textures.Length];
				int[] order = new int[textures.Length];
				for (int i = 0; i < order.Length; i++) order[i] = i;
				Array.Sort(order, (a, b) => textures[b].height.CompareTo(textures[a].height));
				float x = 0, y = 0, rowHeight = 0, usedW = 0, usedH = 0;
				bool fits = true;
				foreach (int i in order)
				{
					float w = (float)Math.Floor(textures[i].width * scale), h = (float)Math.Floor(textures[i].height * scale);
					if (x > 0 && x + w > maximumAtlasSize) { x = 0; y += rowHeight + padding; rowHeight = 0; }
					if (x + w > maximumAtlasSize || y + h > maximumAtlasSize) { fits = false; break; }
					pixels[i] = new Rect(x, y, w, h);
					x += w + padding;
					rowHeight = Math.Max(rowHeight, h);
					usedW = Math.Max(usedW, pixels[i].x + w);
					usedH = Math.Max(usedH, pixels[i].y + h);
				}
				if (!fits) { scale *= 0.5f; continue; }
				width = PowerOfTwo(usedW);
				height = PowerOfTwo(usedH);
				for (int i = 0; i < pixels.Length; i++)
					pixels[i] = new Rect(pixels[i].x / width, pixels[i].y / height, pixels[i].width / width, pixels[i].height / height);
				return pixels;
			}
		}

		static int PowerOfTwo(float v) { int p = 1; while (p < v) p *= 2; return p; }
	}

	public class Material : Object
	{
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		public Color color = Color.white;

		public Material(string name) { this.name = name; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		public Texture mainTexture { get { Texture t; m_textures.TryGetValue("_MainTex", out t); return t; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
	}

	public class Renderer : Component
	{
		Material m_material;
		bool m_ownMaterial;

		public bool enabled = true;
		public Material sharedMaterial { get { return m_material; } set { m_material = value; m_ownMaterial = false; } }

		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!m_ownMaterial)
				{
					m_material = m_material == null ? new Material("Default-Diffuse") : new Material(m_material);
					m_material.name += " (Instance)";
					m_ownMaterial = true;
				}
				return m_material;
			}
			set { m_material = value; m_ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public struct Particle
	{
		public Vector3 position;
		public float rotation;
	}

	public class ParticleEmitter : Component
	{
		public Particle[] particles = new Particle[0];
	}
}
