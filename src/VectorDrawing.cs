/*
 * Queues line drawings and draws them with GL after the camera renders. One-shot jobs last for one
 * render, while permanent jobs are drawn on every render until ClearPermanent. The static helpers
 * use inst, so they need the layer's Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class VectorLayer : MonoBehaviour {
	public static VectorLayer inst;
	
	private GameObject obj;
	private MeshRenderer render;
	private Material mat;
	[HideInInspector]
	public Vector3 offset;

	private List<VectorDrawing> jobs;
	private List<VectorDrawing> permanentJobs;

	public bool disabled;
	
	void Awake () {
		jobs = new List<VectorDrawing>();
		permanentJobs = new List<VectorDrawing>();
		
		obj = new GameObject("Debug");		
		obj.transform.position = new Vector3(0,0,-9);
		
		render = obj.AddComponent<MeshRenderer>();
		render.material = mat = new Material(Shader.Find("Sprites/Default"));
		
		inst = this;
	}

	void Update () {
	}

	/// <summary>
	/// Unity calls OnPostRender only on components attached to a camera. While the layer is
	/// disabled, one-shot jobs are thrown away without being drawn.
	/// </summary>
	void OnPostRender() {
		if (gameObject == null || jobs == null) return;
		if (disabled) { jobs.Clear(); return; }
		GL.PushMatrix();
		mat.SetPass(0);
		GL.LoadProjectionMatrix(Camera.main.projectionMatrix);

		foreach (VectorDrawing job in jobs) {
			job.Draw();
		}

		foreach (VectorDrawing job in permanentJobs) {
			job.Draw();
		}

		jobs.Clear();
		GL.PopMatrix();
	}
	
	public static void ClearPermanent() {
		inst.permanentJobs.Clear();
	}
	
	public static void Line(Vector3 a, Vector3 b, Color c, float width = 0f, bool permanent = false) {
		// The offset is added when the job is queued, so changing it later does not move jobs
		// already in the queue.
		VectorDrawing job = new VectorLine(c, new Vector3[]{a + inst.offset, b + inst.offset}, width);
		if (!permanent) inst.jobs.Add(job);
		else inst.permanentJobs.Add(job);
	}
	
	public static void Rectangle(Rect rect, Color c, float width = 0f, bool permanent = false) {
		// The fifth point repeats the first, which closes the outline in four segments.
		VectorDrawing job = new VectorLine(c, new Vector3[]{
			new Vector3(rect.x   , rect.y   )+ inst.offset,
			new Vector3(rect.x + rect.width, rect.y   )+ inst.offset,
			new Vector3(rect.x + rect.width, rect.y + rect.height)+ inst.offset,
			new Vector3(rect.x   , rect.y + rect.height)+ inst.offset,
			new Vector3(rect.x   , rect.y   )+ inst.offset
		}, width);
		if (!permanent) inst.jobs.Add(job);
		else inst.permanentJobs.Add(job);
	}
	
}

public class VectorDrawing {
	public Color c;
	
	public virtual void Draw () {
		
	}
	
}

public class VectorLine : VectorDrawing {
	public float width;
	public Vector3[] p;
	
	public VectorLine(Color c, Vector3[] p, float width) {
		this.c = c;
		this.p = p;
		this.width = width;
	}
	
	public override void Draw () {
		// With fewer than two points there are no segments, so Begin and End run with no vertices.
		int segments = p.Length-1;
		if (width == 0) {
			//simpleline
			GL.Begin(GL.LINES);
			GL.Color(c);
			for (int i = 0; i < segments; i++) {
				GL.Vertex(p[i]);
				GL.Vertex(p[i+1]);
			}
		} else {
			//thickline
			GL.Begin(GL.QUADS);
			GL.Color(c);
			for (int i = 0; i < segments; i++) {
				// This is the segment direction turned a quarter turn and scaled to width, so each
				// quad is twice width thick. From (0,0) to (10,0) with width 1, dir is (0,-1), and
				// the corners are (0,1), (0,-1), (10,-1) and (10,1).
				Vector3 dir = (new Vector3(p[i+1].y, p[i  ].x, p[i].z) - new Vector3(p[i  ].y, p[i+1].x, p[i].z)).normalized * width;
				Vector3 m = new Vector3(p[i  ].x, p[i  ].y, p[i].z);
				// Both ends use the first point's z, so each quad lies flat at that depth.
				Vector3 n = new Vector3(p[i+1].x, p[i+1].y, p[i].z);
				GL.Vertex(m-dir);
				GL.Vertex(m+dir);
				GL.Vertex(n+dir);
				GL.Vertex(n-dir);
			}
			
		}
		GL.End();
	}
	
}
