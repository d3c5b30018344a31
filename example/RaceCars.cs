/*
 * Builds the race's car prefabs. Body lays down the parts that player and rival cars share: a box
 * collider, a gravity-free Rigidbody, a painted body, tires, turbo and spark particles, a spot
 * light, and an EngineSfx child with its sounds. Player and Rival then add their control script
 * and point its fields at children found by path or made by Flares, Objects and Mark. Traffic cars
 * are built separately and never go through Body. Player and Rival both finish with Glow, which
 * adds the front and back light glows.
 */
using UnityEngine;
using B = Build;

/// <summary>
/// The race's car prefabs: the player's cars, the rivals and the traffic, each with the children,
/// tag, colliders, body and scripts the race scripts look up. One function per kind of car.
/// </summary>
public static class RaceCars {

	/// <summary>
	/// Order matters: Body puts elements 0 and 2 on the left (x -1.6) and 0 and 1 at the front (z
	/// 2.8), so the names must stay front-left, front-right, back-left, back-right.
	/// </summary>
	static readonly string[] Tires = { "TireFrontLeft", "TireFrontRight", "TireBackLeft", "TireBackRight" };

	/// <summary>A player's car (CarsPlayer/CarPlayerIndexN).</summary>
	public static GameObject Player(int index, GameObject sparks, GameObject wheelMark) {
		// Width grows by 0.02 per index, so index 0 gets a 3.4-wide box and index 5 a 3.5-wide
		// one; rivals use a fixed 3.6.
		GameObject car = Body("CarPlayerIndex" + index, "Player", 3.4f + index * 0.02f);
		PlayerControl control = car.AddComponent<PlayerControl>();
		// Four flares named FlareFront0 to FlareFront3 and four objects ColliderFront0 to
		// ColliderFront3; the brake flares ask for count 1, so they keep the bare name and [0]
		// takes the only element.
		control.flaresFront = Flares(car, "FlareFront", 4);
		control.collidersFront = Objects(car, "ColliderFront", 4);
		control.flareLeftBrake = Flares(car, "FlareBrakeLeft", 1)[0];
		control.flareRightBrake = Flares(car, "FlareBrakeRight", 1)[0];
		control.sparkParticles = sparks;
		// Transform.Find returns null for a missing child, so these lookups throw unless Body has
		// already created SparksLocal and Bodywork/SpotLight.
		control.sparkParticlesLocal = car.transform.Find("SparksLocal").gameObject;
		control.smokeParticles = B.Object("Smoke", car).AddComponent<ParticleSystem>();
		control.spotLight = car.transform.Find("Bodywork/SpotLight").gameObject;
		// The marks sit at x ±1.6 and z -2.8, the same spots as the back tires.
		control.wheelLeftMark = Mark(car, "WheelMarkLeft", -1.6f, wheelMark);
		control.wheelRightMark = Mark(car, "WheelMarkRight", 1.6f, wheelMark);
		// Links the engine sound back to this control; rivals fill the aiControl field of the same
		// PlayerEngine instead.
		car.transform.Find("EngineSfx").GetComponent<PlayerEngine>().playerControl = control;
		Glow(car);
		return car;
	}

	/// <summary>A rival (CarsAISpecial/CarAIIndexN) with its place sprites.</summary>
	public static GameObject Rival(string name, GameObject sparks, GameObject wheelMark) {
		GameObject car = Body(name, "AICar", 3.6f);
		AiControl control = car.AddComponent<AiControl>();
		car.AddComponent<AiController>();
		// Rivals get two front flares but three front colliders, unlike the player's four of each.
		control.flaresFront = Flares(car, "FlareFront", 2);
		control.collidersFront = Objects(car, "ColliderFront", 3);
		control.flareLeftBrake = Flares(car, "FlareBrakeLeft", 1)[0];
		control.flareRightBrake = Flares(car, "FlareBrakeRight", 1)[0];
		control.sparkParticles = sparks;
		control.sparkParticlesLocal = car.transform.Find("SparksLocal").gameObject;
		control.spotLight = car.transform.Find("Bodywork/SpotLight").gameObject;
		control.wheelLeftMark = Mark(car, "WheelMarkLeft", -1.6f, wheelMark);
		control.wheelRightMark = Mark(car, "WheelMarkRight", 1.6f, wheelMark);
		control.sfxCrash = new AudioClip[] { new AudioClip("crash0", 1f), new AudioClip("crash1", 1f) };
		car.transform.Find("EngineSfx").GetComponent<PlayerEngine>().aiControl = control;
		// The distance script receives the same array object as control.flaresFront, so a change
		// to an element through either field is seen by both.
		car.AddComponent<RaceFlaresDistance>().myLens = control.flaresFront;
		// The place sprite floats at height 6 with its arrow just below at 5; both renderers start
		// with no sprite set.
		B.Object("PositionSprite", car, new Vector3(0f, 6f, 0f)).AddComponent<SpriteRenderer>();
		B.Object("PositionArrowSprite", car, new Vector3(0f, 5f, 0f)).AddComponent<SpriteRenderer>();
		Glow(car);
		return car;
	}

	/// <summary>A traffic car; heavy ones are longer and slower.</summary>
	public static GameObject Traffic(int index, bool heavy) {
		// Light and heavy kinds share index numbers and differ only by the name prefix, e.g.
		// Traffic2 and TrafficHeavy2.
		GameObject car = B.Prefab((heavy ? "TrafficHeavy" : "Traffic") + index);
		car.tag = "trafficCar";
		Vector3 size = heavy ? new Vector3(4.4f, 4f, 16f) : new Vector3(3.6f, 3f, 9f);
		// Raising the centre by half the height makes the box rest on the origin: a heavy car's
		// 4-high box is centred at y 2 and spans 0 to 4.
		B.Box(car, size).center = new Vector3(0f, size.y / 2f, 0f);
		car.AddComponent<AudioSource>();
		TrafficCarBehaviour traffic = car.AddComponent<TrafficCarBehaviour>();
		traffic.isHeavyCar = heavy;
		// Only heavy cars override the speed range; light ones keep whatever values
		// TrafficCarBehaviour starts with.
		if (heavy) {
			traffic.speedMin = 25f;
			traffic.speedMax = 40f;
		}
		traffic.wheelsObjects = Objects(car, "Wheel", 4);
		traffic.otherRenderers = new Renderer[] { B.Object("Body", car).AddComponent<MeshRenderer>() };
		traffic.hiddenColliders = B.Object("CrashColliders", car);
		// The crash box is 90% of the outer box on every axis (14.4 long for a heavy car) but
		// keeps the outer box's centre height.
		B.Box(traffic.hiddenColliders, size * 0.9f).center = new Vector3(0f, size.y / 2f, 0f);
		traffic.sfxCrash = new AudioClip[] { new AudioClip("crash0", 1f), new AudioClip("crash1", 1f) };
		RaceFlaresDistanceTraffic flares = car.AddComponent<RaceFlaresDistanceTraffic>();
		flares.myLens = Flares(car, "FlareBack", 2);
		flares.myLensFront = Flares(car, "FlareFront", 2);
		flares.lensTurnLeft = Flares(car, "FlareTurnLeft", 1);
		flares.lensTurnRight = Flares(car, "FlareTurnRight", 1);
		return car;
	}

	/// <summary>What every racing car has: box and body, paint, tires, turbos, engine sound, sparks, spot light.</summary>
	static GameObject Body(string name, string tag, float width) {
		GameObject car = B.Prefab(name);
		car.tag = tag;
		// All racing cars share the 3-high, 9-long box centred at y 1.5; only the width varies.
		B.Box(car, new Vector3(width, 3f, 9f)).center = new Vector3(0f, 1.5f, 0f);
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.useGravity = false;
		car.AddComponent<AudioSource>();
		GameObject bodywork = B.Object("Bodywork", car);
		// Each car gets its own material named after it, e.g. PaintCarPlayerIndex3.
		B.Object("Body", bodywork).AddComponent<MeshRenderer>().sharedMaterial = new Material("Paint" + name);
		for (int i = 0; i < Tires.Length; i++) {
			B.Object(Tires[i], bodywork, new Vector3(i % 2 == 0 ? -1.6f : 1.6f, 0.6f, i < 2 ? 2.8f : -2.8f));
		}
		B.Object("TurboLeft", bodywork).AddComponent<ParticleSystem>();
		B.Object("TurboRight", bodywork).AddComponent<ParticleSystem>();
		B.Object("SpotLight", bodywork, new Vector3(0f, 0.15f, 4f)).AddComponent<Light>();
		GameObject engine = B.Object("EngineSfx", car);
		// EngineSfx ends up with three AudioSources: this looping engine clip, a plain one handed
		// to PlayerEngine as sfxSource, and a looping scrape for side hits; the turbo, brake and
		// explosion clips are only stored.
		AudioSource motor = engine.AddComponent<AudioSource>();
		motor.clip = new AudioClip("engine", 2f);
		motor.loop = true;
		PlayerEngine sound = engine.AddComponent<PlayerEngine>();
		sound.sfxSource = engine.AddComponent<AudioSource>();
		sound.sfxHitSides = engine.AddComponent<AudioSource>();
		sound.sfxHitSides.clip = new AudioClip("scrape", 1f);
		sound.sfxHitSides.loop = true;
		sound.clipTurbo = new AudioClip("turbo", 1f);
		sound.clipBrakes = new AudioClip("brakes", 1f);
		sound.clipExplosion = new AudioClip("explosion", 2f);
		B.Object("SparksLocal", car).AddComponent<ParticleSystem>();
		return car;
	}

	/// <summary>The head and back lights' glow, as seen from the camera in use.</summary>
	static void Glow(GameObject car) {
		for (int i = 0; i < 2; i++) {
			// Pass 0 makes LightsFront and pass 1 makes LightsBack, so isBackLight is true only
			// for the back one.
			GameObject light = B.Object(i == 0 ? "LightsFront" : "LightsBack", car);
			light.AddComponent<MeshRenderer>().sharedMaterial = new Material("Glow");
			RaceCarLightGlowDetection glow = light.AddComponent<RaceCarLightGlowDetection>();
			glow.mainGameObject = car;
			glow.isBackLight = i == 1;
		}
	}

	/// <summary>
	/// Adds a wheel-mark emitter at the given side offset, with both smoke trail particle systems
	/// on the same object.
	/// </summary>
	static WheelMarksScript Mark(GameObject car, string name, float x, GameObject wheelMark) {
		GameObject g = B.Object(name, car, new Vector3(x, 0.05f, -2.8f));
		WheelMarksScript mark = g.AddComponent<WheelMarksScript>();
		mark.wheelMarkPrefab = wheelMark;
		mark.smokeTrail = new ParticleSystem[] { g.AddComponent<ParticleSystem>(), g.AddComponent<ParticleSystem>() };
		return mark;
	}

	/// <summary>
	/// Children are named with the bare name when count is 1 and with the name plus 0, 1, …
	/// otherwise; count 0 returns an empty array.
	/// </summary>
	static LensFlare[] Flares(GameObject car, string name, int count) {
		LensFlare[] flares = new LensFlare[count];
		for (int i = 0; i < count; i++) {
			flares[i] = B.Object(count == 1 ? name : name + i, car).AddComponent<LensFlare>();
		}
		return flares;
	}

	/// <summary>
	/// Unlike Flares, always appends the index, even when only one object is asked for.
	/// </summary>
	static GameObject[] Objects(GameObject car, string name, int count) {
		GameObject[] objects = new GameObject[count];
		for (int i = 0; i < count; i++) {
			objects[i] = B.Object(name + i, car);
		}
		return objects;
	}
}
