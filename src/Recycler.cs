/*
 * Pools Unity components by type, so objects are reused instead of being created and destroyed.
 * Awake must run before Init, which resets the pool. Put parks or destroys an object, and the Get
 * overloads pop a parked component or create a new GameObject, then reset the transform and
 * whatever fields each component kind needs. Prefab instances are always created fresh.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class Recycler : MonoBehaviour {
	public static Recycler inst;
	public static int poolSize = 100;
	public static Dictionary<Type, Stack<Component>> pool;
	public Transform poolAnchor;
	public Transform defaultAnchor;
	public PhysicsMaterial2D defaultMaterial; 



	public static int instCount;


	void Awake () {
		inst = this;
	}

	void Start () {
		
	}

	void Update () {
		
	}

	// Check if children are still there from editor time
	public static void Init () {
		// Replacing the dictionary forgets anything parked earlier; leftovers under poolAnchor are
		// destroyed.
		pool = new Dictionary<Type, Stack<Component>> ();
		if (inst.poolAnchor != null) {
			DestroyChildren (inst.poolAnchor);
		}
	}

	public static void Put (Component item, Transform trans = null, bool recycle = true) {
		// The runtime type is the key, so an item is handed back only by a Get<T> whose T is
		// exactly that type.
		var type = item.GetType ();
		if (!pool.ContainsKey (type)) {
			pool [type] = new Stack<Component> ();
		}
		if (trans == null) {
			trans = item.transform;
		}
		// Each type keeps at most poolSize (100) parked objects; the 101st returned one, or one
		// not to be recycled, is destroyed instead.
		if (recycle && pool [type].Count < poolSize) {
			pool [type].Push (item);
			trans.SetParent (inst.poolAnchor);
			trans.gameObject.SetActive (false);
		} else {
			trans.SetParent (null);
			Destroy (trans.gameObject);
		}
	}

	public static T Get<T>(Vector3 v, string name = null, Transform parent = null) where T : Component {
		Type key = typeof (T);
		// The namespace prefix is dropped: UnityEngine.SpriteRenderer becomes SpriteRenderer, and
		// then something like SpriteRenderer-12.
		if (name == null) {
			name = key.ToString ();
			int dotIndex = name.IndexOf (".");
			if (dotIndex > -1) {
				name = name.Substring (dotIndex + 1);
			}
		}
		// The shared counter grows on every Get, pooled or new, which keeps names distinct.
		name += "-" + instCount++;
		T result = null;
		GameObject obj = null;
		if (pool.ContainsKey (key)  && pool [key].Count > 0) {
			// Pooled objects keep their other settings, which is why the typed overloads reset
			// their own fields.
			result = pool [key].Pop () as T;
			obj = result.gameObject;
			obj.name = name;
			obj.SetActive (true);
		} else {
			obj = new GameObject (name);
			result = obj.AddComponent<T> ();
		}

		// Without a parent the default anchor is used and the layer is left alone; with a parent,
		// the object takes the parent's layer.
		if (parent == null) {
			parent = inst.defaultAnchor;
		} else {
			obj.layer = parent.gameObject.layer;
		}
		Transform trans = result.transform;
        trans.localRotation = Quaternion.identity;
        trans.localScale = new Vector3(1,1,1);
		trans.localPosition = v;
		// The transform is reset before reparenting with worldPositionStays false, so v ends up as
		// a local position under the new parent.
		trans.SetParent (parent,false);
		return result;
	}

    public static SpriteRenderer Get(Vector3 v, Sprite sprite, string sortingLayerName, string name = null, Transform Parent = null) {
        SpriteRenderer result = Get<SpriteRenderer>(v,name,Parent);
        result.enabled = true;        
		result.color = Tile.SHOW_COL;
        result.flipX = false;
        result.flipY = false;
        result.sortingLayerName = sortingLayerName;
        result.sprite = sprite;                
        return result;
    }

    public static BoxCollider2D Get(Vector3 Position, Vector2 Size, Vector2 Offset = default(Vector2), string Name = null, Transform Parent = null, int Layer = 0) {
        BoxCollider2D result = Get<BoxCollider2D>(Position,Name,Parent);
        result.enabled = true;
        result.size = Size;
        result.offset = Offset;
        result.sharedMaterial = inst.defaultMaterial;
        // This overrides the layer copied from the parent in Get<T>.
        result.gameObject.layer = Layer;
        result.isTrigger = false;
		return result;
    }

    public static CircleCollider2D Get(Vector3 v, float radius, Vector2 offset, string name = null, Transform parent = null, int layer = 0) {
        CircleCollider2D result = Get<CircleCollider2D>(v, name, parent);
        result.enabled = true;
        result.radius = radius;
        result.offset = offset;
		result.sharedMaterial = inst.defaultMaterial;
        result.gameObject.layer = layer;
        result.isTrigger = false;
		return result;
    }

    public static T Get<T>(Vector3 v, float radius, Vector2 offset, string name = null, Transform parent = null, int layer = 0) where T : CircleCollider2D {
        return Get(v, radius, offset, name, parent, layer) as T;
    }

    public static PlatformEffector2D Get(Vector3 v, Vector2 size, Vector2 offset, int colliderMask, string name = null, Transform parent = null, int layer = 0) {
        PlatformEffector2D result = Get<PlatformEffector2D>(v, name, parent);
        result.enabled = true;
        // One-way platform: the surface arc is just under a half circle and there is no side arc.
        result.surfaceArc = 179;
        result.sideArc = 0;
        result.useOneWayGrouping = true;
        result.colliderMask = colliderMask;
        GameObject obj = result.gameObject;
        // The box collider is reused when a pooled effector object still carries one.
        BoxCollider2D col = obj.GetComponent<BoxCollider2D>();
        if (col == null) {
            col = obj.AddComponent<BoxCollider2D>();
        }
        col.size = size;
        col.offset = offset;
		col.sharedMaterial = inst.defaultMaterial;
        col.usedByEffector = true;
        col.isTrigger = false;
        obj.layer = layer;
		return result;
    }

	public static GameObject Get(Vector3 v, GameObject prefab, string name = null, Transform parent = null) {
		GameObject go = Instantiate (prefab);
		Transform t = go.transform;
		go.name = name == null ? go.name : name;
		t.SetParent (parent,false);
		t.localPosition = v;
        return go;		
	}

	public static void DestroyChildren (Transform root) {
		int count = root.childCount;
		for (int i = count - 1; i > -1; i--) {
			Destroy (root.GetChild(i).gameObject);
		}
		// Destroy only takes effect later in the frame, so the children are also detached to leave
		// root empty right away.
		root.DetachChildren ();
	}
}
