/*
 * Builds every scene's objects in code. Intro, World, LevelSelect and Level create GameObjects
 * with the game's components, fill their Inspector fields, and give them blank sprites, clips and
 * materials named after the field they fill. Fill uses reflection to create any unset GameObject,
 * Button, Text, Image, Sprite or AudioClip field. Under then parents those objects into panels, so
 * hiding a panel hides its contents. Panels made with the Panel suffix, and a few objects added by
 * hand, go into Host.panels for the show command. Level also reads hand hints from the levels in
 * GameManager.Data and builds the spawn pools that the tile and player code draw from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

// Builds what each scene of the game holds: the real classes, their Inspector values and blank placeholder art.
public static class Scenes
{
	/// <summary>
	/// The World builder turns these into layer masks, and the show command picks out stages by
	/// StageLayer.
	/// </summary>
	public const int WorldLayer = 8;
	public const int StageLayer = 9;

	/// <summary>
	/// Twelve languages, each getting one flag sprite, in this order.
	/// </summary>
	static readonly string[] Languages = { "English", "Spanish", "Portuguese", "Russian", "French", "German", "Italian", "Chinese", "Korean", "Japanese", "Arabic", "Armenian" };
	/// <summary>
	/// Twenty-eight names, four for each of the seven worlds, indexed w * 4 + s.
	/// </summary>
	static readonly string[] StageNames = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "AA", "AB" };

	public static void Intro()
	{
		new GameObject("GameSetup").AddComponent<GameSetup>();
		// Intro is set to go on to the World scene.
		new GameObject("Intro").AddComponent<Intro>().nextScene = "World";
		GameObject audio = new GameObject("AudioManager");
		AudioManager manager = audio.AddComponent<AudioManager>();
		// Fill capitalises clip names, so the tictac field would become Tictac. It is renamed
		// TicTac next.
		Fill(manager.audios, null);
		manager.audios.tictac.name = "TicTac";
		// The one-shot template sits under the audio manager and starts inactive.
		manager.oneShotPrefab = OneShot(audio.transform);
		new GameObject("WorldShortcut").AddComponent<WorldShortcut>();
		// Each entry of the level data file holds a level object's name and its TileEditor's values.
		foreach (JObject level in JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels.json"))))
			JsonConvert.PopulateObject(level.ToString(), new GameObject().AddComponent<TileEditor>());
	}

	public static void World()
	{
		IAPManager store = new GameObject("Store").AddComponent<IAPManager>();
		// Orthographic camera 20 units above the origin, with size 6.
		GameObject cam = Camera(new Vector3(0, 20, 0), 6f);
		Animator animator = cam.AddComponent<Animator>();
		animator.state = "Init";
		// For N from 1 to 7, trigger WorldN moves the camera Animator from Init to state WorldN,
		// and trigger WorldNBack returns it to Init.
		for (int i = 1; i <= 7; i++)
		{
			animator.AddTransition("Init", "World" + i, "World" + i);
			animator.AddTransition("World" + i, "World" + i + "Back", "Init");
		}
		WorldCameraManager manager = cam.AddComponent<WorldCameraManager>();
		Transform canvas = new GameObject("Canvas").transform;
		// Panels take the Panel suffix, so a field named top becomes topPanel and is registered in
		// Host.panels.
		Fill(manager.panels, canvas, "Panel");
		Fill(manager.uibuttons, canvas);
		Fill(manager.labels, canvas);
		// Whatever Fill creates for the icons gets no parent.
		Fill(manager.icons, null);
		manager.flags = Sprites("Flag", Languages);
		manager.blocks = new Transform[0];
		// These are bit masks: 1 << 8 is 256 for worlds and 1 << 9 is 512 for stages.
		manager.world = 1 << WorldLayer;
		manager.stages = 1 << StageLayer;
		manager.buttonFX = new GameObject("ButtonFX");
		manager.labels.stageDesc.text = "Complete stage XXX to open this stage";
		WorldCameraManager.WorldPanels p = manager.panels;
		WorldCameraManager.WorldButtons b = manager.uibuttons;
		WorldCameraManager.WorldLabels l = manager.labels;
		// These six panels get GAui, so show reports each as in or out.
		foreach (GameObject panel in new[] { p.top, p.bottom, p.preview, p.config, p.shop, p.rate })
			panel.AddComponent<GAui>();
		// Reparenting puts buttons and labels inside their panel, so they drop out of the active
		// scene whenever the panel is deactivated.
		Under(p.config, p.props, p.credits, b.configClose);
		Under(p.props, b.music, b.shadow, b.language, b.credits, l.shadowSupport);
		Under(p.credits, b.backCredits);
		Under(p.top, b.config, b.shop, l.stars);
		Under(p.preview, b.preview, b.unlock, b.previewClose, l.stageName, l.stageDesc);
		Under(p.rate, b.rate, b.closeRate);

		// The store reuses the World's shop and loading panels.
		store.panelIAP = p.shop;
		store.loading = p.loading;
		store.hints = Make<Text>("hints", p.shop.transform);
		store.facebook = Make<Button>("facebook", p.shop.transform).gameObject;
		// Three hint packs. For example, 15 gives SKU hints.15 and button buyHints15.
		foreach (int amount in new[] { 5, 15, 40 })
			store.iaps.Add(Item("hints." + amount, "buyHints" + amount, p.shop.transform, amount));
		// Item marks every entry as a hint purchase. This one has amount 0.
		store.iaps.Add(Item("com.pepeline.adfree", "adFree", p.shop.transform, 0));
		// The unlock entry reuses the preview panel's unlock button, which stays under preview
		// rather than the shop.
		store.iaps.Add(new IapItem { sku = "com.pepeline.unlock", button = b.unlock, label = b.unlock.GetComponent<Text>() });
		Under(p.shop, b.closeShop);

		manager.buttons = new List<Transform>();
		for (int w = 0; w < 7; w++)
		{
			// Seven worlds 2.6 apart along x and centred: w = 0 sits at x = -7.8, w = 3 at 0, and
			// w = 6 at 7.8.
			GameObject world = Box("World" + (w + 1), new Vector3((w - 3) * 2.6f, 0, 0), new Vector3(2.4f, 0.2f, 2.4f), WorldLayer);
			for (int s = 0; s < 4; s++)
			{
				// Four stages sit ±0.6 from the world's centre and 0.5 above it. s = 0 is at
				// (-0.6, -0.6), 1 at (0.6, -0.6), 2 at (-0.6, 0.6) and 3 at (0.6, 0.6). Names run
				// A to AB in world order.
				GameObject stage = Box("Stage-" + StageNames[w * 4 + s], world.transform.position + new Vector3(s % 2 == 0 ? -0.6f : 0.6f, 0.5f, s < 2 ? -0.6f : 0.6f), new Vector3(0.5f, 0.2f, 0.5f), StageLayer);
				stage.AddComponent<Animator>();
				// The child named Button, with its own material, is what the show command reads
				// for the stage's tint.
				Make<Renderer>("Button", stage.transform).sharedMaterial = new Material { name = "Stage" };
				// buttons ends up with 28 stage transforms, in StageNames order.
				manager.buttons.Add(stage.transform);
			}
		}
		// Listed panels start hidden. Panels not listed, such as top, bottom and shop, stay
		// active.
		foreach (GameObject panel in new[] { p.preview, p.config, p.rate, p.loading, p.credits, p.startHere })
			panel.SetActive(false);
	}

	public static void LevelSelect()
	{
		LevelSelectManager manager = new GameObject("LevelSelectManager").AddComponent<LevelSelectManager>();
		Transform canvas = new GameObject("Canvas").transform;
		// No suffix here, so none of the manager's panels are registered. loading is renamed and
		// registered by hand next.
		Fill(manager, canvas);
		Fill(manager.icons, null);
		manager.loading.name = "loadingPanel";
		Host.panels.Add(manager.loading);
		// Seven backgrounds, Background1 to Background7.
		manager.backSprite = Sprites("Background", "1234567".Select(c => c.ToString()).ToArray());
		manager.levels = new List<Transform>();
		// Sixteen entries, each named EntryN and holding a LevelN button and a StarsN image.
		for (int i = 1; i <= 16; i++)
		{
			Transform entry = new GameObject("Entry" + i).transform;
			entry.parent = canvas;
			Make<Button>("Level" + i, entry);
			Make<Image>("Stars" + i, entry);
			manager.levels.Add(entry);
		}
	}

	public static void Level()
	{
		// Camera at (2.5, 10, 2), tilted 60 degrees down, with orthographic size 5.
		GameObject cam = Camera(new Vector3(2.5f, 10, 2), 5f);
		cam.transform.rotation = Quaternion.Euler(60, 0, 0);
		cam.AddComponent<CameraManager>();
		GameObject light = new GameObject("Directional Light") { tag = "Light" };
		light.AddComponent<Light>();
		// TileMovement finds this manager through the TileManager tag.
		TileManager tiles = new GameObject("TileManager") { tag = "TileManager" }.AddComponent<TileManager>();
		tiles.cubeMaterial = new Material { name = "Cube" };

		LevelsManager manager = new GameObject("LevelsManager").AddComponent<LevelsManager>();
		Transform canvas = new GameObject("Canvas").transform;
		Fill(manager.panels, canvas, "Panel");
		Fill(manager.buttons, canvas);
		Fill(manager.labels, canvas);
		// Bars take the Bar suffix, so target becomes targetBar. Bars are not registered.
		Fill(manager.bars, canvas, "Bar");
		Fill(manager.icons, null);
		manager.flags = Sprites("Flag", Languages);
		manager.stars = new List<GameObject>();
		PanelSet p = manager.panels;
		ButtonSet b = manager.buttons;
		LevelLabels l = manager.labels;
		HudBar bars = manager.bars;
		// Three stars under the win panel, each with GAui and registered so show lists them.
		for (int i = 1; i <= 3; i++)
		{
			GameObject star = Make<GAui>("star" + i, p.win.transform).gameObject;
			manager.stars.Add(star);
			Host.panels.Add(star);
		}
		foreach (GameObject panel in new[] { p.win, p.pause, p.hint, p.stageLevel, p.gameOver, p.ad, p.help, p.warning })
			panel.AddComponent<GAui>();
		Under(bars.target, l.targetMoves);
		Under(bars.time, l.targetTime);
		Under(bars.stars, l.stars);
		Under(bars.moves, l.currentMoves);
		// The bars, already holding their labels, go under top, so hiding top hides them all.
		Under(p.top, bars.target, bars.time, bars.stars, bars.moves, b.pause, b.restart);
		Under(p.bottom, b.undo, b.hint, b.restart2, l.currentMoves2, l.availableHints);
		Under(p.pause, b.resume, b.home, b.levels, b.music, b.shadow, b.language, l.shadowSupport);
		// The medal panel nests inside win.
		Under(p.win, b.next, b.levelSelect, b.winRestart, l.winTargetMoves, l.winTotalMoves, l.winBestMoves, p.medal);
		Under(p.hint, b.hint2, b.hintClose, l.hintAvailableHints);
		Under(p.gameOver, b.goRestart, b.goLevels, b.goHint, l.goAvailableHints);
		Under(p.ad, b.adClose);
		Under(p.help, b.helpClose);
		Under(p.warning, b.okWarning, b.closeWarning);
		Under(p.stageLevel, l.levelName);
		HelpManager help = p.help.AddComponent<HelpManager>();
		help.image = Make<Image>("helpImage", p.help.transform);
		help.text = Make<Text>("helpText", p.help.transform);
		// Eight help pages, each with a sprite and text both named HelpN.
		for (int i = 1; i <= 8; i++)
			help.helps.Add(new HelpManager.HelpEntry { sprite = new Sprite { name = "Help" + i }, text = "Help" + i });
		// Top and bottom are left active.
		foreach (GameObject panel in new[] { p.win, p.pause, p.hint, p.stageLevel, p.gameOver, p.ad, p.help, p.loading, p.medal, p.warning })
			panel.SetActive(false);
		// Undo is wired straight to TileManager.Undo.
		b.undo.onClick.AddListener(tiles.Undo);

		HandManager hand = new GameObject("Hand").AddComponent<HandManager>();
		// Only Level-0-1 and Level-0-2 get a hand path. If neither is in the data, the list stays
		// empty.
		foreach (Level level in GameManager.Data.Levels.Where(e => e.Name == "Level-0-1" || e.Name == "Level-0-2"))
		{
			// The path starts one unit above the first hint's tile and ends one unit along the
			// hint's direction, with Up meaning +z. A tile at (1, 0, 2) with Up runs from (1, 1,
			// 2) to (1, 1, 3).
			Vector3 from = level.Tiles[level.Hints[0].tileID].pos + Vector3.up;
			MoveDir dir = level.Hints[0].dir;
			Vector3 step = dir == MoveDir.Up ? Vector3.forward : dir == MoveDir.Down ? Vector3.back : dir == MoveDir.Left ? Vector3.left : Vector3.right;
			hand.levels.Add(new HandManager.HandLevel { level = level.Name, from = from, to = from + step });
		}

		Pools(tiles.transform.position);
	}

	// The pools hold a prefab for every name that TileManager and PlayerController ask for.
	static void Pools(Vector3 at)
	{
		// Each kind gets a still tile, three special tiles, and plain and rotable tiles with
		// variants 1 to 4, for 14 per kind. For example, Cono gives ConoStillTile, ConoFreezeTile
		// and ConoRotableTile3.
		SpawnPool tiles = PoolManager.Pools.Create("Tiles");
		foreach (string kind in new[] { "Empty", "HorVert", "Cono" })
		{
			tiles.Add(Prefab(kind + "StillTile"));
			foreach (string special in new[] { "AutoRotable", "Assemble", "Freeze" })
				tiles.Add(Tile(kind + special + "Tile", true));
			foreach (string plain in new[] { kind + "Tile", kind + "RotableTile" })
			{
				// Names containing Rotable pass true and get the freeze and assemble Animator.
				// Plain tiles do not.
				tiles.Add(Tile(plain, plain.Contains("Rotable")));
				for (int i = 1; i <= 4; i++)
					tiles.Add(Tile(plain + i, plain.Contains("Rotable")));
			}
		}
		tiles.Add(Tile("EmptyTile_halloween", false));
		// The start and end tile is a bare prefab with no TileMovement.
		tiles.Add(Prefab("StartEndTile"));

		SpawnPool extra = PoolManager.Pools.Create("Extra");
		// Pickup tells star from hint by the object's name, so these names matter.
		foreach (string name in new[] { "Star", "Hint" })
		{
			GameObject pickup = new GameObject(name);
			pickup.SetActive(false);
			pickup.AddComponent<Pickup>();
			extra.Add(pickup);
		}

		SpawnPool characters = PoolManager.Pools.Create("Characters");
		foreach (PlayerType type in new[] { PlayerType.Nino, PlayerType.Nina })
		{
			// Named, for example, Nina_Halloween and tagged Nina.
			GameObject character = new GameObject(type + "_Halloween") { tag = type.ToString() };
			character.SetActive(false);
			character.AddComponent<PlayerController>();
			PlayerAnimatorController controller = character.AddComponent<PlayerAnimatorController>();
			controller.type = type;
			controller.animator = character.AddComponent<Animator>();
			// Characters start in the Idle state.
			controller.animator.state = "Idle";
			characters.Add(character);
		}

		SpawnPool fx = PoolManager.Pools.Create("FX");
		foreach (string name in new[] { "FX_Heart", "FX_Firework_Red", "FX_Firework_Blue", "FX_Firework_Green" })
		{
			GameObject effect = new GameObject(name);
			effect.SetActive(false);
			fx.Add(effect);
		}

		// The Audio pool's one-shot has no parent.
		PoolManager.Pools.Create("Audio").Add(OneShot(null));
	}

	// A tile: its collider on the root, its look on a child, as the hint's ghost keeps only the children.
	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		// Templates are inactive, so they do not run while waiting in a pool.
		prefab.SetActive(false);
		prefab.AddComponent<BoxCollider>();
		Make<Renderer>("Mesh", prefab.transform);
		return prefab;
	}

	static GameObject Tile(string name, bool special)
	{
		GameObject tile = Prefab(name);
		tile.AddComponent<TileMovement>();
		if (special)
		{
			// Three Assemble triggers step Start, Assemble1, Assemble2, Assembled. Freeze,
			// UnFreeze and UnAssemble are given no source state.
			Animator animator = tile.AddComponent<Animator>();
			animator.AddTransition(null, "Freeze", "Frozen");
			animator.AddTransition(null, "UnFreeze", "Start");
			animator.AddTransition("Start", "Assemble", "Assemble1");
			animator.AddTransition("Assemble1", "Assemble", "Assemble2");
			animator.AddTransition("Assemble2", "Assemble", "Assembled");
			animator.AddTransition(null, "UnAssemble", "Start");
		}
		return tile;
	}

	static GameObject OneShot(Transform parent)
	{
		GameObject oneShot = new GameObject("OneShot");
		oneShot.SetActive(false);
		oneShot.transform.parent = parent;
		oneShot.AddComponent<AudioSource>();
		return oneShot;
	}

	static GameObject Camera(Vector3 position, float size)
	{
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = position;
		cam.AddComponent<Camera>().orthographicSize = size;
		return cam;
	}

	static GameObject Box(string name, Vector3 position, Vector3 size, int layer)
	{
		GameObject box = new GameObject(name) { layer = layer };
		box.transform.position = position;
		// The collider's size sets the box that raycasts and taps hit.
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	static IapItem Item(string sku, string name, Transform shop, int amount)
	{
		Button button = Make<Button>(name, shop);
		// label is the Text that Make adds to every button.
		return new IapItem { sku = sku, button = button, label = button.GetComponent<Text>(), type = IAPType.hint, amount = amount };
	}

	static List<Sprite> Sprites(string prefix, string[] names)
	{
		return names.Select(n => new Sprite { name = prefix + n }).ToList();
	}

	static T Make<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Buttons also get an Image and a Text on the same object. Show reads the Image's sprite,
		// and Item uses the Text as the label.
		if (typeof(T) == typeof(Button))
		{
			go.AddComponent<Image>();
			go.AddComponent<Text>();
		}
		return go.AddComponent<T>();
	}

	static void Under(GameObject parent, params object[] children)
	{
		foreach (object child in children)
			(child is GameObject go ? go.transform : ((Component)child).transform).parent = parent.transform;
	}

	// Fills a component's or a group's empty GameObject, Button, Text, Image, Sprite and AudioClip fields with fresh objects named after the field.
	static void Fill(object target, Transform parent, string suffix = "")
	{
		// Only public instance fields are filled. Fields that are already set, including any boxed
		// value type, are skipped, so values assigned earlier survive.
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.GetValue(target) != null) continue;
			// AudioClip names get a capital first letter, so a field named star gives clip Star.
			// Other types keep the field name plus the suffix.
			string name = field.Name + suffix;
			object made = null;
			if (field.FieldType == typeof(GameObject))
			{
				GameObject go = new GameObject(name);
				go.transform.parent = parent;
				// Only GameObjects made with the Panel suffix are registered.
				if (suffix == "Panel") Host.panels.Add(go);
				made = go;
			}
			else if (field.FieldType == typeof(Button)) made = Make<Button>(name, parent);
			else if (field.FieldType == typeof(Text)) made = Make<Text>(name, parent);
			else if (field.FieldType == typeof(Image)) made = Make<Image>(name, parent);
			else if (field.FieldType == typeof(Sprite)) made = new Sprite { name = name };
			else if (field.FieldType == typeof(AudioClip)) made = new AudioClip { name = char.ToUpper(name[0]) + name.Substring(1) };
			// Fields of other types are left as they were.
			if (made != null) field.SetValue(target, made);
		}
	}
}
