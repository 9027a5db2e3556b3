// The example host's part: the pieces every scene builder makes its objects of.
using System.Collections.Generic;
using UnityEngine;

public static class SceneParts {
	/// <summary>
	/// Every other builder here starts from this, so each object it makes is a child of parent;
	/// parent must not be null, since its transform is read.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// a drawn, clickable object
	public static GameObject Sprite(string name, GameObject parent) {
		GameObject go = Obj(name, parent);
		// Each call makes a new Material, so no two sprites built here share one.
		go.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		go.AddComponent<Collider>();
		return go;
	}

	public static SpriteText Text(string name, GameObject parent) {
		// The SpriteText goes onto a Sprite, so every text also gets a Renderer and a Collider.
		return Sprite(name, parent).AddComponent<SpriteText>();
	}

	/// <summary>
	/// manager is only the parent: the UIPanel goes onto the new child, not onto manager.
	/// </summary>
	public static GameObject Panel(string name, GameObject manager) {
		GameObject go = Obj(name, manager);
		go.AddComponent<UIPanel>();
		return go;
	}

	public static GameObject Button(string name, GameObject parent, MonoBehaviour script, string method) {
		GameObject go = Sprite(name, parent);
		// The button keeps the script and the name of the method to call on it as a string.
		UIButton b = go.AddComponent<UIButton>();
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return go;
	}

	public static GameObject PanelButton(string name, GameObject parent, string panel, MonoBehaviour script, string method) {
		GameObject go = Sprite(name, parent);
		// This works like Button, except that the component also keeps the panel name exactly as
		// it is given.
		UIBtnChangePanel b = go.AddComponent<UIBtnChangePanel>();
		b.panel = panel;
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return go;
	}

	public static UIStateToggleBtn Toggle(string name, GameObject parent, MonoBehaviour script, string method) {
		// Toggle returns the component rather than its object, so BallPanel can store the stars
		// directly.
		UIStateToggleBtn t = Sprite(name, parent).AddComponent<UIStateToggleBtn>();
		t.scriptWithMethodToInvoke = script;
		t.methodToInvoke = method;
		return t;
	}

	// a sound object the game plays by its name (T: playState or TriggerState) with its clip, tagged for the volume settings
	public static T Sound<T>(string name, GameObject parent, string tag) where T : Component {
		GameObject go = Obj(name, parent);
		go.tag = tag;
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = Clip(name);
		// T is added last, so the AudioSource and its clip already exist when T is attached.
		return go.AddComponent<T>();
	}

	// a blank clip of a second: the scene's sound art is not here
	public static AudioClip Clip(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = 1f;
		return clip;
	}

	// the ball panel (the menu's and the paused game's) but for its select button
	public static void BallPanel(BallSelection balls) {
		// Every object below is made as a child of the BallSelection's own object.
		GameObject panel = balls.gameObject;
		balls.PageIndicatorRef = Prefabs.PageIndicator;
		balls.BallIconRef = Prefabs.BallIcon;
		balls.CustomBalls = new List<GameObject>();
		balls.BallPages = Obj("BallPages", panel);
		Obj("PageIndicators", panel);
		balls.DisplayBallParent = Obj("DisplayBallParent", panel);
		balls.BallLock = Sprite("BallLock", panel);
		balls.BallCostText = Text("BallCostText", panel);
		// Unlike the other texts, which come from Text as a plain SpriteText, the player name uses
		// the DynamicFontSizeSpriteText subclass.
		balls.PlayerNameText = Sprite("PlayerNameText", panel).AddComponent<DynamicFontSizeSpriteText>();
		balls.BallNameText = Text("BallNameText", panel);
		balls.BallTypeText = Text("BallTypeText", panel);
		// These buttons call BallSelection methods by name, so renaming those methods breaks the
		// buttons.
		balls.PrevButton = Button("PrevBallPageBtn", panel, balls, "PrevBallPage");
		balls.NextButton = Button("NextBallPageBtn", panel, balls, "NextBallPage");
		balls.SpeedStars = new UIStateToggleBtn[5];
		balls.SpinStars = new UIStateToggleBtn[5];
		// For i = 0..4 this makes SpeedStar_1..SpeedStar_5 and SpinStar_1..SpinStar_5; none of
		// them has a script to call, and each has an empty method name.
		for (int i = 0; i < 5; i++) {
			balls.SpeedStars[i] = Toggle("SpeedStar_" + (i + 1), panel, null, "");
			balls.SpinStars[i] = Toggle("SpinStar_" + (i + 1), panel, null, "");
		}
		// CustomBtn is a Sprite with no UIButton, so it calls nothing by itself.
		balls.CustomBtn = Sprite("CustomBtn", panel);
		balls.UnlockBtn = Button("BallUnlockBtn", panel, balls, "Unlock");
		balls.ProShopHelpBtn = Button("ProShopHelpBtn", panel, balls, "BringInProShopInfo");
		balls.FirstTimeCustom = Sprite("FirstTimeCustom", panel);
		// Its parent is FirstTimeCustom rather than the panel, so this close button is part of
		// that dialog.
		Button("CloseProShopBtn", balls.FirstTimeCustom, balls, "CloseFirstTimeCustomDialog");
		Button("ResetRotationBtn", panel, balls, "ResetRotation1");
	}
}
