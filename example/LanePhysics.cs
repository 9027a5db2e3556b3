// The example host's part: what Unity's physics would raise while a fired ball rolls down the lane (AlleyScenes' geometry).
using System.Collections.Generic;
using UnityEngine;

public static class LanePhysics {
	public const float BallRadius = 18f;	// at the ball's scale 1
	const float PinRadius = 10f;
	const float PinHeight = 63f;
	const float SpinDrift = 0.005f;	// sideways acceleration per unit of angularVelocity.z (towards -x for a positive spin)
	const float PinSpeed = 0.3f;	// a struck pin flies off at this share of the ball's speed
	const float FallTime = 0.25f;	// and lies still this long after
	const float BallKick = 0.25f;	// the share of its speed into a pin the ball gives up

	/// <summary>
	/// This is the per-ball state while it rolls. passed keeps each plane raised at most once per
	/// roll.
	/// </summary>
	class Rolling {
		public Vector3 last;
		public bool landed, gutter;
		public List<Collider> passed = new List<Collider>();
	}

	// a pin due to be tipped by a falling pin (from), or to settle (settle)
	class Fall {
		public GameObject pin, from;
		public Vector3 dir;
		public float speed, at;
		public bool settle;
	}

	// on every ball (Prefabs.Ball): its clones in the scenes list themselves, so that a step need not search for them
	public class Ball : MonoBehaviour {
		void Awake() {
			// A destroyed ball is dropped at the next Step.
			all.Add(GetComponent<BallController>());
		}
	}

	static bool enabled;
	static float clock;
	static readonly List<BallController> all = new List<BallController>();
	static readonly Dictionary<BallController, Rolling> rolls = new Dictionary<BallController, Rolling>();
	static readonly List<Fall> falls = new List<Fall>();

	public static void Enable() {
		// Subscribing twice would run Step twice per fixed step.
		if (enabled)
			return;
		enabled = true;
		EngineHost.FixedStep += Step;
	}

	static void Step() {
		float dt = Time.fixedDeltaTime;
		clock += dt;
		// Unity's null test catches destroyed balls.
		all.RemoveAll(b => !b);
		List<BallController> balls = new List<BallController>();
		foreach (BallController ball in all) {
			Rigidbody rb = ball.rigidbody;
			// Only the live game ball, named BowlingBall and colliding, is simulated.
			if (!ball.gameObject.activeSelf || ball.name != "BowlingBall" || ball.UI_Ball || !ball.LevelControl || rb.isKinematic || !rb.detectCollisions || !ball.collider.enabled)
				continue;
			// A ball joins when it first moves and stays, even at rest, while it passes the
			// filter.
			if (rolls.ContainsKey(ball) || rb.velocity != Vector3.zero)
				balls.Add(ball);
		}
		// The keys are copied, since removing from a Dictionary while enumerating it throws.
		foreach (BallController ball in new List<BallController>(rolls.Keys))
			if (!balls.Contains(ball))
				rolls.Remove(ball);
		if (balls.Count == 0 && falls.Count == 0)
			return;

		GameObject setupObj = GameObject.Find("PinSetup");
		GameObject lane = GameObject.Find("LaneCollider");
		List<GameObject> pins = setupObj != null ? setupObj.GetComponent<PinController>().GetAllPins() : null;
		// With no alley loaded, all state is dropped so the next scene starts fresh.
		if (lane == null || pins == null) {
			rolls.Clear();
			falls.Clear();
			return;
		}
		if (balls.Count > 0)
			Roll(balls, dt, setupObj.transform.position.z, lane, pins);
		// Falls run even with no ball, so pins keep toppling and settling after the ball is gone.
		Falls(pins);
	}

	static void Roll(List<BallController> balls, float dt, float headZ, GameObject lane, List<GameObject> pins) {
		List<Collider> triggers = new List<Collider>();
		List<Collider> gutters = new List<Collider>();
		Collider bottom = null;
		foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) {
			if (!c.enabled)
				continue;
			if (c.isTrigger)
				triggers.Add(c);
			else if (c.name == "gutter")
				gutters.Add(c);
			else if (c.name == "Bottom")
				bottom = c;
		}
		// Planes nearest the foul line come first, so several crossed in one step are raised in
		// lane order.
		triggers.Sort((a, b) => b.transform.position.z.CompareTo(a.transform.position.z));

		foreach (BallController ball in balls) {
			Rigidbody rb = ball.rigidbody;
			Vector3 p = ball.transform.position;
			Rolling r;
			if (!rolls.TryGetValue(ball, out r)) {
				r = new Rolling();
				// On first sight the ball's last position is put one step back along its velocity,
				// so this step already has a segment to test.
				r.last = p - rb.velocity * dt;
				rolls[ball] = r;
			}
			float radius = BallRadius * ball.transform.lossyScale.x;

			// the ball lands on the lane once
			if (!r.landed) {
				r.landed = true;
				Hit(ball.gameObject, lane, rb.velocity, p - Vector3.up * radius);
			}

			// on the lane before the pins: the spin's hook and the constant force; past an edge: the gutter
			ConstantForce cf = ball.constantForce;
			if (cf != null && cf.enabled) {
				rb.AddForce(cf.force);
				rb.AddTorque(cf.torque);
			}
			// The hook and gutter apply only ahead of the head pin.
			if (!r.gutter && p.z > headZ) {
				// For a lane 174 wide, half is 87.
				float half = lane.transform.lossyScale.x / 2f;
				if (Mathf.Abs(p.x - lane.transform.position.x) > half && gutters.Count > 0) {
					r.gutter = true;
					Collider g = gutters[0];
					foreach (Collider c in gutters)
						if (Mathf.Abs(c.transform.position.x - p.x) < Mathf.Abs(g.transform.position.x - p.x))
							g = c;
					Vector3 v = rb.velocity;
					p.x = g.transform.position.x;
					ball.transform.position = p;
					// In the gutter the ball keeps only its speed down the lane, centred on the
					// nearest gutter. After that it gets no drift and hits no pins.
					rb.velocity = new Vector3(0f, 0f, v.z);
					Hit(ball.gameObject, g.gameObject, v, p - Vector3.up * radius);
				} else {
					// For example, an angularVelocity.z of 10 at a dt of 0.02 changes x velocity
					// by -0.001 per step.
					rb.velocity -= Vector3.right * (SpinDrift * rb.angularVelocity.z * dt);
				}
			}

			// the planes it passes
			foreach (Collider c in triggers) {
				Vector3 t = c.transform.position;
				// A plane is raised when the ball goes from above its z to at or below it, within
				// its half width, once per roll.
				if (r.last.z > t.z && p.z <= t.z && Mathf.Abs(p.x - t.x) <= c.transform.lossyScale.x / 2f && !r.passed.Contains(c)) {
					r.passed.Add(c);
					ball.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
					c.SendMessage("OnTriggerEnter", ball.collider, SendMessageOptions.DontRequireReceiver);
				}
			}

			// the standing pins its path reaches
			if (!r.gutter) {
				foreach (GameObject pin in pins) {
					if (!pin.activeSelf || !Standing(pin))
						continue;
					Vector3 at;
					if (!Touch(r.last, p, pin.transform.position, radius + PinRadius, out at))
						continue;
					Vector3 dir = pin.transform.position - at;
					dir.y = 0f;
					// If the centres coincide, the pin is pushed straight down the lane.
					dir = dir.magnitude > 0.01f ? dir.normalized : -Vector3.forward;
					Vector3 v = rb.velocity;
					Hit(ball.gameObject, pin, v - pin.rigidbody.velocity, at + dir * radius);
					Tip(pin, dir, v.magnitude * PinSpeed, pins);
					// The ball gives up BallKick of its speed along dir; for example, 400 into the
					// pin loses 100.
					rb.velocity = v - dir * (Vector3.Dot(v, dir) * BallKick);
				}
			}

			// the back of the pit stops it
			if (bottom != null && r.last.z > bottom.transform.position.z && p.z <= bottom.transform.position.z) {
				Hit(ball.gameObject, bottom.gameObject, rb.velocity, p);
				rb.velocity = Vector3.zero;
				rb.angularVelocity = Vector3.zero;
			}
			// This is read back from the transform so the next segment starts from a gutter snap.
			r.last = ball.transform.position;
		}
	}

	// tips the pin over towards dir (PinController reads its rotation as down); it reaches the standing pins in its way
	static void Tip(GameObject pin, Vector3 dir, float speed, List<GameObject> pins) {
		Transform t = pin.transform;
		// A 90° tip leaves the rotation's x or z near 0.71, so Standing is false from then on.
		t.rotation = Quaternion.AngleAxis(90f, Vector3.Cross(Vector3.up, dir)) * t.rotation;
		pin.rigidbody.velocity = dir * speed;
		Fall settle = new Fall();
		settle.pin = pin;
		settle.at = clock + FallTime;
		settle.settle = true;
		falls.Add(settle);
		foreach (GameObject other in pins) {
			if (other == pin || !other.activeSelf || !Standing(other))
				continue;
			Vector3 v = other.transform.position - t.position;
			v.y = 0f;
			float along = Vector3.Dot(v, dir);
			// A pin is tipped in turn if it lies up to 73 ahead along dir and less than 20 to the
			// side.
			if (along <= 0f || along > PinHeight + PinRadius || (v - dir * along).magnitude >= 2f * PinRadius)
				continue;
			Fall f = new Fall();
			f.pin = other;
			f.from = pin;
			f.dir = v.normalized;
			f.speed = speed * 0.8f;
			// The delay is the distance over the speed, with the speed floored at 50. For example,
			// 35 ahead at speed 30 waits 35 / 50 = 0.7 s.
			f.at = clock + along / Mathf.Max(speed, 50f);
			falls.Add(f);
		}
	}

	static void Falls(List<GameObject> pins) {
		// The list is copied because Tip adds falls during the loop.
		foreach (Fall f in falls.ToArray()) {
			if (f.at > clock)
				continue;
			falls.Remove(f);
			if (!f.pin)
				continue;
			Rigidbody rb = f.pin.rigidbody;
			if (f.settle) {
				rb.Sleep();
			} else if (f.pin.activeSelf && Standing(f.pin)) {
				Hit(f.pin, f.from, rb.velocity - f.from.rigidbody.velocity, f.pin.transform.position - f.dir * PinRadius);
				Tip(f.pin, f.dir, f.speed, pins);
			}
		}
	}

	static bool Standing(GameObject pin) {
		Quaternion q = pin.transform.rotation;
		// This passes for a tilt under about 29° (2 * asin 0.25).
		return Mathf.Abs(q.x) < 0.25f && Mathf.Abs(q.z) < 0.25f;
	}

	// where the ball moving from a to b first comes within reach of c (on the lane's plane)
	static bool Touch(Vector3 a, Vector3 b, Vector3 c, float reach, out Vector3 at) {
		Vector3 ab = b - a;
		ab.y = 0f;
		Vector3 d = a - c;
		d.y = 0f;
		// This solves |d + s·ab|² = reach² for s in the ground plane, where 0 ≤ s ≤ 1 lies on this
		// step's segment.
		float qa = Vector3.Dot(ab, ab), qb = Vector3.Dot(d, ab), qc = Vector3.Dot(d, d) - reach * reach;
		float s = 0f;
		// If the ball is already within reach, s stays 0 and contact is at the start. With no
		// movement or a miss, s = 2 fails the range test.
		if (qc > 0f) {
			float disc = qb * qb - qa * qc;
			if (qa <= 0f || disc < 0f)
				s = 2f;
			else
				s = (-qb - (float)System.Math.Sqrt(disc)) / qa;
		}
		at = new Vector3(a.x + ab.x * s, c.y, a.z + ab.z * s);
		return s >= 0f && s <= 1f;
	}

	// a contact, raised on both objects as Unity would: the relative velocity is a's against b's
	static void Hit(GameObject a, GameObject b, Vector3 relativeVelocity, Vector3 point) {
		Send(a, b, relativeVelocity, point);
		Send(b, a, -relativeVelocity, point);
	}

	static void Send(GameObject to, GameObject other, Vector3 relativeVelocity, Vector3 point) {
		Collision c = new Collision();
		c.gameObject = other;
		c.relativeVelocity = relativeVelocity;
		ContactPoint cp = new ContactPoint();
		cp.point = point;
		c.contacts = new ContactPoint[] { cp };
		to.SendMessage("OnCollisionEnter", c, SendMessageOptions.DontRequireReceiver);
	}
}
