/*
 * Builds a sliding-tile puzzle board from the current level's tile list and handles slides into
 * free slots, undo, reset, a guided hint mode and the end-of-level clear-out. Start resets the
 * shared GameManager.Data flags and walks the level's Tiles, spawning a base slab under every
 * cell, start/end tiles with their characters, invisible slot markers, and pooled movable tiles
 * whose starting state goes into tilesToHint. Move swaps a tile with an adjacent slot: iTween
 * animates the tile while the slot marker jumps to the tile's old cell at once, and the LastMove
 * coroutine records the undo entry and broadcasts ReceiveMove after tileSpeed seconds. Update
 * counts down the move cooldown and, once IsPathComplete is set, starts RemoveTiles and
 * ShowFireworks a single time; RemoveTiles ends by setting TheyCanMove.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
 
#region Tiles
[System.Serializable]
public class TileData {
    public TileType type;
    public Vector3 pos;
    public bool still;
    public bool rotable;

    public bool autoRotable;
    public bool assemble;
    public bool hasStar;

    /// <summary>
    /// Any value above zero selects a Freeze prefab in GetTileName and disables the random variant
    /// suffix in CreateTile; it is also passed on to NextTileManager.
    /// </summary>
    public int toFreezeMoves;
    
    public TileData() {}
} 

[System.Serializable]
public class TileHint {
    public int tileID;
    public Transform tile;
    public MoveDir dir;

    public TileHint() {}
} 
 
[System.Serializable]
public class UndoMove {
    public Transform tile;
    public Vector3 tilePos;
    public Transform slot;
    public Vector3 slotPos;

    public UndoMove() {}
} 

[System.Serializable]
public class HintTileState {
	public int tileID;
    public Transform tile;
    public string name;
    public Vector3 pos;
    public Quaternion rot;

    public HintTileState() {}
} 
#endregion Tiles
 
public class TileManager : MonoBehaviour
{ 
    /// <summary>
    /// Copies of the tile's x and z taken before it starts moving, used to place the slot marker in
    /// the tile's old cell.
    /// </summary>
    private float xtemp, ztemp;
 
    private List<TileData> tiles;
    public float tileSpeed = 0.5f;
    public Material cubeMaterial;
 
    /// <summary>
    /// slots and slotsInitPos are filled together in Start, so index i of one matches index i of
    /// the other; ResetTile relies on that pairing.
    /// </summary>
    private List<Transform> slots = new List<Transform>(); 
    private List<Vector3> slotsInitPos = new List<Vector3>(); 
    private List<GameObject> bases = new List<GameObject>(); 
    private bool isHintObjectCreated = false;
 
    /// <summary>
    /// Static, so they can be read without a reference to this component; InstantiateCharacter
    /// overwrites them.
    /// </summary>
    public static Transform nino;
    public static Transform nina;
 
    /// <summary>
    /// Static and emptied in Start; RemoveTiles keeps tiles standing at these x,z cells and
    /// ShowFireworks spawns effects on every other entry.
    /// </summary>
    public static List<Vector3> path = new List<Vector3>();
 
    /// <summary>
    /// Move cooldown in seconds: a move is accepted only while this is below zero, Move sets it to
    /// tileSpeed + 0.1 and Update subtracts deltaTime every frame. With its default of 0, the first
    /// move is accepted only after one Update has run.
    /// </summary>
    private float lastMoveTime;
 
    private TileHint currentTile;
    public TileHint CurrentTile {
        get { return currentTile; }
        set { currentTile = value; }
    }

    /// <summary>
    /// Mirrors tilesUndo.Count each frame in Update and is serialized, so the undo depth shows in
    /// the inspector.
    /// </summary>
    [SerializeField]
    int tilesUndos;
    
    public int TilesUndos {
        get { return tilesUndos;  }
        set { tilesUndos = value; }
    }

    private List<UndoMove> tilesUndo = new List<UndoMove>();
    private List<HintTileState> tilesToHint = new List<HintTileState>();

    GameObject hintObj; 

    /// <summary>
    /// Keeps the clear-out coroutines from being started again on later frames.
    /// </summary>
    bool tilesRemoved = false;

    // Use this for initialization
    private void Start() {

        // Shared game state is reset here so nothing from a previous level leaks into this one.
        GameManager.Data.IsPathComplete = false;
        GameManager.Data.TheyMet = false;
        GameManager.Data.IsGameOver = false;
        GameManager.Data.IsPaused = false;
        GameManager.Data.ShowWin = false;

        GameManager.Data.TheyCanMove = false;
        GameManager.Data.IsStarMode = false;

        GameManager.Data.Moves = 0;

        tiles = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].Tiles;

        // Counts every entry, including start/end and slot cells, so it equals the entry's index
        // in Tiles, which is what TileHint.tileID refers to.
        int tileID = 0;

        foreach (TileData _tile in tiles) {
            
            CreateBase(_tile.pos);

            // Matching is done on the enum name text, so any TileType whose name contains Start or
            // End takes this branch.
            if (_tile.type.ToString().Contains("Start") || _tile.type.ToString().Contains("End")) {  

                CreateStartEnd(_tile);
            } 
            else if (_tile.type == TileType.Slot) {

                // A slot is a bare GameObject with no mesh or collider; only its position matters,
                // marking a free cell that Move can slide a tile into.
                Transform _slot = new GameObject().transform;
                _slot.parent = transform;
                _slot.name = "Slot";
                _slot.position = _tile.pos;
                slots.Add(_slot);
                slotsInitPos.Add(_tile.pos);
            } 
            else {

                CreateTile(_tile, tileID);

            }

            tileID++;
        }

        path = new List<Vector3>();

        // The first hint ghost is created only after the loop, because GetCurrentTileToHint looks
        // tiles up in tilesToHint, which CreateTile fills.
        if (GameManager.Data.IsHintMode) {

            AudioManager.Play2D("Hint");

            GetCurrentTileToHint();
            
        }
    }

    /// <summary>
    /// Returns the board to its starting layout without respawning anything: the move count and
    /// undo history are cleared, the hint ghost is removed, every tile in tilesToHint is restored
    /// from its snapshot, and slots return to their initial cells.
    /// </summary>
    public void ResetTile() {
        
        GameManager.Data.Moves = 0;

        // A slide still under way is stopped, so it neither ends on the reset board nor is counted.
        StopAllCoroutines();
        tilesUndo.Clear();

        if (hintObj != null) {
            
            iTween.Stop(hintObj);
            Destroy(hintObj);
        }

        foreach (HintTileState _tileToHint in tilesToHint) {

            // Animated tiles also get their NextTileManager reset and their Start animation
            // replayed from time 0.
            if (_tileToHint.tile.GetComponent<Animator>() != null) {

                _tileToHint.tile.GetComponent<NextTileManager>().ResetTile();

                _tileToHint.tile.GetComponent<Animator>().Play("Start", -1, 0);
            }


            // Any tween still moving the tile is stopped first, so it cannot keep moving the tile
            // after its position is restored.
            iTween.Stop(_tileToHint.tile.gameObject);
            _tileToHint.tile.name = _tileToHint.name;
            _tileToHint.tile.position = _tileToHint.pos;
            _tileToHint.tile.rotation = _tileToHint.rot;
        }

        for (int i = 0; i < slots.Count; i++) {

            slots[i].position = slotsInitPos[i];
        }
    }

    /// <summary>
    /// Shows the next hint step: the hint at CurrentHintID is looked up, its tile is cloned as a
    /// translucent ghost, and the ghost ping-pongs one unit in the hinted direction. CurrentHintID
    /// is then increased, so each call shows the following step; once every hint has been shown the
    /// call returns without creating a ghost. It runs from Start and, through Invoke, one second
    /// after Move accepts the hinted slide.
    /// </summary>
    public void GetCurrentTileToHint() {

        if(!GameManager.Data.IsHintMode) 
            return;

        Shader shader = Shader.Find("Transparent/Diffuse");

        if (GameManager.Data.CurrentHintID >= GameManager.Data.Levels[GameManager.Data.CurrentLevelID].Hints.Count)
            return;

        currentTile = GameManager.Data.Levels[GameManager.Data.CurrentLevelID].Hints[GameManager.Data.CurrentHintID];

        // The hinted tileID must belong to a non-still tile spawned by CreateTile, since only
        // those are in tilesToHint; otherwise FindIndex returns -1.
        currentTile.tile = 
            tilesToHint[tilesToHint.FindIndex(
                item => item.tileID == currentTile.tileID)].tile;
        
        hintObj = Instantiate(currentTile.tile.gameObject, currentTile.tile.position, currentTile.tile.rotation);

        Component[] components = hintObj.GetComponents<Component>();

        // Only the clone's own root components other than Transform are removed; child objects
        // keep theirs, and their renderers are made translucent below.
        foreach (Component _comp in components) {

            if (_comp.GetType() != typeof(Transform)) {
                Destroy(_comp);
            }

        }

        Renderer[] renderers = hintObj.GetComponentsInChildren<Renderer>();

        foreach(Renderer render in renderers) {
            
            render.material.shader = shader;
            // Alpha 0.5 gives a half-transparent ghost over the real tile.
            render.material.SetColor("_Color", new Color(1, 1, 1,0.5f));
        }

        Hashtable tableInfo = new Hashtable();
        // The target is one unit from the real tile: for a tile at x=2 with Left, the ghost swings
        // between x=2 and x=1. Up is +z and Down is -z.
        switch (currentTile.dir) {
            case MoveDir.Up :
                tableInfo["z"] = currentTile.tile.position.z + 1;
                break;

            case MoveDir.Down :
                tableInfo["z"] = currentTile.tile.position.z - 1;
                break;

            case MoveDir.Left :
                tableInfo["x"] = currentTile.tile.position.x - 1;
                break;

            case MoveDir.Right :
                tableInfo["x"] = currentTile.tile.position.x + 1;
                break;
        }

        tableInfo["speed"] = 1f;
        tableInfo["looptype"] = iTween.LoopType.pingPong;

        iTween.MoveTo(hintObj, tableInfo);
        

        GameManager.Data.CurrentHintID++;
    }

    /// <summary>
    /// Thin slab (height scale 0.1) at y=-0.5 under the cell. Its collider is removed, and the slab
    /// is kept in bases so RemoveTiles can drop it.
    /// </summary>
    private void CreateBase(Vector3 position) {
        
        GameObject _base = GameObject.CreatePrimitive(PrimitiveType.Cube);
        _base.name = "Base";
        _base.transform.parent = transform;
        _base.transform.position = new Vector3(position.x, -0.5f, position.z);
        _base.transform.localScale = new Vector3(1, 0.1f, 1);
        _base.GetComponent<Renderer>().material = cubeMaterial;
        
        Destroy(_base.GetComponent<Collider>());
        

        bases.Add(_base);
    }

    /// <summary>
    /// Spawns the tile prefab named by GetTileName, possibly with a random variant suffix, and
    /// attaches a NextTileManager carrying the tile's flags. It may add a star or a hint pickup,
    /// rotates the tile for its type, and for non-still tiles records a snapshot in tilesToHint.
    /// </summary>
    private void CreateTile(TileData _tile, int tileID) {
        // random for rotabel tiles
        int rand = Random.Range(1, 5);
        // get Tiles prefab name
        string _name = GetTileName(_tile);


        // avoid random on special tiles
        if (!_tile.still && !_tile.autoRotable && !_tile.assemble && _tile.toFreezeMoves == 0) {
            // avoid random for tiles of Level 7
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Level7")) {
                // Random.value above 0.6 gives roughly a 40% chance of the alternate Empty prefab
                // in that scene.
                if (_name.Contains("Empty") && Random.value > .6f) {
                    _name += "_halloween";
                }
            } else {
                // Random.Range(1, 5) yields 1 to 4, so for example HorVertTile becomes
                // HorVertTile3; a pool prefab must exist for each numbered name.
                _name += rand + string.Empty;
            }            
        }

        GameObject _obj = PoolManager.Pools["Tiles"].Spawn(_name, _tile.pos, Quaternion.identity);
        _obj.transform.parent = transform;

        NextTileManager _nextTile = _obj.AddComponent<NextTileManager>();
        _nextTile.type = _tile.type;
        _nextTile.autoRotable = _tile.autoRotable;
        _nextTile.assemble = _tile.assemble;
        _nextTile.toFreezeMoves = _tile.toFreezeMoves;

        if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Level7")) {
            
            // Empty tiles get a random quarter turn: rand 1 to 4 times 90 gives 90, 180, 270 or
            // 360 degrees.
            if (_obj.name.Contains("Empty")) {
                rand = Random.Range(1, 5);
                _obj.transform.rotation *= Quaternion.Euler(0, 90 * rand, 0);
            }

        }


        // A star on any tile switches the whole level into star mode.
        if (_tile.hasStar) {
            GameObject _star = PoolManager.Pools["Extra"].Spawn("Star", _tile.pos + new Vector3(0, 0.35f, 0), Quaternion.identity);
            _star.transform.parent = _obj.transform;
            _star = null;
            GameManager.Data.IsStarMode = true;
        }


        // A random hint pickup appears at most once per build, only on a tile listed in the
        // level's hints, outside hint mode, on an incomplete level, and with a 3% chance per
        // qualifying tile. The level number is the second dash-separated part of the name: for
        // Level-0-8 it is 0, so no random hint appears there.
        bool randomHint = !_tile.hasStar && !_tile.still && _tile.type != TileType.Empty && !isHintObjectCreated && !GameManager.Data.IsHintMode
            && GameManager.Data.Levels[GameManager.Data.CurrentLevelID].Hints.FindIndex(item => item.tileID == tileID) != -1
            // added a clause to avoid the hint spwaning on the first normal level
            && int.Parse(GameManager.Data.CurrentLevelName.Split('-')[1]) > 0
            && !GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].LevelComplete
            && Random.value > 0.97f;

        // Fixed hint pickup for one tutorial level: tile index 9 on Level-0-8 until that level is
        // complete.
        bool tutorialHint = !GameManager.Data.LevelProps[GameManager.Data.CurrentLevelPropsID].LevelComplete &&
            GameManager.Data.CurrentLevelName.Equals("Level-0-8") && tileID == 9;

        if (randomHint || tutorialHint) {
           
            GameObject _hintObj = PoolManager.Pools["Extra"].Spawn("Hint", _tile.pos + new Vector3(0, 0.35f, 0), Quaternion.identity);
            _hintObj.transform.parent = _obj.transform;
            _hintObj = null;
            isHintObjectCreated = true;
        }


        // Vertical and UpLeft keep the prefab's rotation, and the other types are turned from it.
        // The names set here replace the pool's names, and ResetTile restores these names.
        if (_tile.type == TileType.Horizontal) {
            _obj.transform.rotation *= Quaternion.Euler(0, 90, 0);
            _obj.name = "HorizontalTile";

        } else if (_tile.type == TileType.DownLeft) {
            _obj.transform.rotation *= Quaternion.Euler(0, -90, 0);
            _obj.name = "DownLeftTile";
        } else if (_tile.type == TileType.UpRight) {
            _obj.transform.rotation *= Quaternion.Euler(0, 90, 0);
            _obj.name = "UpRightTile";
        } else if (_tile.type == TileType.DownRight) {
            _obj.transform.rotation *= Quaternion.Euler(0, 180, 0);
            _obj.name = "DownRightTile";
        } else if (_tile.type == TileType.Vertical) {
            _obj.name = "VerticalTile";
        } else if (_tile.type == TileType.UpLeft) {
            _obj.name = "UpLeftTile";
        }

        // Still tiles stop here, so they are never in tilesToHint: ResetTile does not restore
        // them, they cannot be a hint target, and rotable is not copied to their NextTileManager.
        if (_tile.still) {
            return;
        }
        
        HintTileState _tileToHint = new HintTileState();
        _tileToHint.tileID = tileID;
        _tileToHint.tile = _obj.transform;
        _tileToHint.name = _obj.name;
        _tileToHint.pos = _obj.transform.position;
        _tileToHint.rot = _obj.transform.rotation;
		
		tilesToHint.Add(_tileToHint);
        
        _nextTile.rotable = _tile.rotable;
        _obj = null;
    }

    /// <summary>
    /// Maps type and flags to a pool prefab name. Within a family, still wins over rotable, then
    /// autoRotable, assemble and freeze; for example, a Horizontal tile with both rotable and
    /// assemble set gives HorVertRotableTile. Types not matched above fall back to EmptyTile.
    /// </summary>
    private string GetTileName(TileData _tile) {
        

        if (_tile.type == TileType.Empty) {
            if (_tile.still) {
                return "EmptyStillTile";
            } else {
                return "EmptyTile";
            }
        } else if (_tile.type == TileType.Horizontal || _tile.type == TileType.Vertical) {
            if (_tile.still) {
                return "HorVertStillTile";
            } else {
                if (_tile.rotable) {
                    return "HorVertRotableTile";
                } else if (_tile.autoRotable) {
                    return "HorVertAutoRotableTile";
                } else if (_tile.assemble) {
                    return "HorVertAssembleTile";
                } else if (_tile.toFreezeMoves > 0) {
                    return "HorVertFreezeTile";
                } else {
                    return "HorVertTile";
                }
            }
        } else if (_tile.type == TileType.UpLeft
                || _tile.type == TileType.UpRight
                || _tile.type == TileType.DownLeft
                || _tile.type == TileType.DownRight) {
            if (_tile.still) {
                return "ConoStillTile";
            } else {
                if (_tile.rotable) {
                    return "ConoRotableTile";
                } else if (_tile.autoRotable) {
                    return "ConoAutoRotableTile";
                } else if (_tile.assemble) {
                    return "ConoAssembleTile";
                } else if (_tile.toFreezeMoves > 0) {
                    return "ConoFreezeTile";
                } else {
                    return "ConoTile";
                }
            }
        } else if (_tile.type.ToString().Contains("Start") || _tile.type.ToString().Contains("End")) {
            return "StartEndTile";
        } else {
            return "EmptyTile";
        }
    }


    /// <summary>
    /// Spawns the shared StartEndTile prefab and turns it to face its direction. It also spawns a
    /// character on it: Start tiles get the nino character and End tiles the nina one, each facing
    /// the same way as the tile. These tiles are not added to tilesToHint.
    /// </summary>
    private void CreateStartEnd(TileData _tile) {
        GameObject _obj = PoolManager.Pools["Tiles"].Spawn("StartEndTile", _tile.pos, Quaternion.identity);

        NextTileManager _nextTile = _obj.AddComponent<NextTileManager>();
        _nextTile.type = _tile.type;

        _obj.transform.parent = transform;

        switch (_tile.type)
        {
            case TileType.StartUp:
                _obj.transform.rotation *= Quaternion.Euler(0, 0, 0);
                _obj.name = "StartUp";
                InstantiateCharacter(true, _obj.transform.position, Vector3.up);   
                break;
            case TileType.StartDown:
                _obj.transform.rotation *= Quaternion.Euler(0, 180, 0);
                _obj.name = "StartDown";
                InstantiateCharacter(true, _obj.transform.position, Vector3.down);   
                break;
            case TileType.StartLeft:
                _obj.transform.rotation *= Quaternion.Euler(0, -90, 0);
                _obj.name = "StartLeft";
                InstantiateCharacter(true, _obj.transform.position, Vector3.left);   
                break;
            case TileType.StartRight:
                _obj.transform.rotation *= Quaternion.Euler(0, 90, 0);
                _obj.name = "StartRight";
                InstantiateCharacter(true, _obj.transform.position, Vector3.right);   
                break;



            case TileType.EndUp:
                _obj.transform.rotation *= Quaternion.Euler(0, 0, 0);
                _obj.name = "EndUp";
                InstantiateCharacter(false, _obj.transform.position, Vector3.up);
                break;
            case TileType.EndDown:
                _obj.transform.rotation *= Quaternion.Euler(0, 180, 0);
                _obj.name = "EndDown";
                InstantiateCharacter(false, _obj.transform.position, Vector3.down);
                break;
            case TileType.EndLeft:
                _obj.transform.rotation *= Quaternion.Euler(0, -90, 0);
                _obj.name = "EndLeft";
                InstantiateCharacter(false, _obj.transform.position, Vector3.left);
                break;
            case TileType.EndRight:
                _obj.transform.rotation *= Quaternion.Euler(0, 90, 0);
                _obj.name = "EndRight";
                InstantiateCharacter(false, _obj.transform.position, Vector3.right);
                break;
        }
    }

    /// <summary>
    /// A true isNino spawns the character stored in nino, and false spawns the one stored in nina.
    /// Both are static, so the last level built overwrites them.
    /// </summary>
    private void InstantiateCharacter(bool isNino, Vector3 pos, Vector3 dir) {
        GameObject _obj = null;
        if (isNino) {
            _obj = PoolManager.Pools["Characters"].Spawn("Nino_Halloween", pos, Quaternion.identity);
            nino = _obj.transform;
        } else {
            _obj = PoolManager.Pools["Characters"].Spawn("Nina_Halloween", pos, Quaternion.identity);
            nina = _obj.transform;
        }
        _obj.transform.parent = transform;
        // dir is used only as a tag compared with the four Vector3 constants; the resulting local
        // Y angles are up 0, right 90, down 180 and left 270, and any other value keeps the spawn
        // rotation.
        if (dir == Vector3.down) {
            _obj.transform.localRotation = Quaternion.Euler(0, 180, 0);
        } else if (dir == Vector3.up) { 
            _obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        } else if (dir == Vector3.left) { 
            _obj.transform.localRotation = Quaternion.Euler(0, 270, 0);
        } else if (dir == Vector3.right) { 
            _obj.transform.localRotation = Quaternion.Euler(0, 90, 0);
        }
        _obj = null;
    }
    
    /// <summary>
    /// Slides _tile one cell into the first slot directly beside it in dir. The test uses exact
    /// float differences, which works because slot positions are always copied from tile positions:
    /// a tile at x=3, z=2 moving Left matches a slot at x=2, z=2, since 3 - 2 == 1. If no slot
    /// matches, nothing moves.
    /// </summary>
    public void Move(Transform _tile, MoveDir dir) {

        if(GameManager.Data.IsGameOver)
            return;    
        
        // In hint mode only the hinted tile in the hinted direction is accepted once the cooldown
        // is over, and any other move is dropped. The next hint is scheduled one second later so
        // the slide can start first.
        if(GameManager.Data.IsHintMode) {
            
            if (currentTile.tile == _tile && currentTile.dir == dir && lastMoveTime < 0) {
                
                currentTile.tile = null;

                iTween.Stop(hintObj);
                Destroy(hintObj);
                hintObj = null;

                Invoke("GetCurrentTileToHint", 1);
            } else
                return;
        }

        if (lastMoveTime >= 0)
            return;

        // The cooldown is set even when no slot turns out to be adjacent.
        lastMoveTime = tileSpeed + 0.1f;

        switch (dir) {

            case MoveDir.Left:

                for (int i = 0; i < slots.Count; i++) {

                    if (_tile.position.x - slots[i].position.x == 1) {
                        
                        if (_tile.position.z == slots[i].position.z) {
                            
                            // LastMove runs synchronously up to its first yield, so it captures
                            // the slot's position before the next lines move the slot; that
                            // captured position is what Undo later restores.
                            StartCoroutine(LastMove(_tile, slots[i]));

                            xtemp = _tile.position.x;
                            ztemp = _tile.position.z;


                            iTween.MoveTo(_tile.gameObject, slots[i].position, tileSpeed);
                            // The slot marker jumps to the tile's old cell immediately, at y 0,
                            // while the tile takes tileSpeed seconds to arrive, so the board's
                            // free cell is up to date for the next move.
                            slots[i].position = new Vector3(xtemp, 0, ztemp);

                            break;
                        }
                    }
                }

                break;

            case MoveDir.Right:

                for (int i = 0; i < slots.Count; i++) {

                    if (_tile.position.x - slots[i].position.x == -1) {
                        
                        if (_tile.position.z == slots[i].position.z) {

                            StartCoroutine(LastMove(_tile, slots[i]));

                            xtemp = _tile.position.x;
                            ztemp = _tile.position.z;
                            
                            iTween.MoveTo(_tile.gameObject, slots[i].position, tileSpeed);
                           
                            slots[i].position = new Vector3(xtemp, 0, ztemp);

                            break;
                        }
                    }
                }

                break;

            case MoveDir.Up:

                for (int i = 0; i < slots.Count; i++) {

                    if (_tile.position.z - slots[i].position.z == -1) {
                        
                        if (_tile.position.x == slots[i].position.x) {
                            
                            StartCoroutine(LastMove(_tile, slots[i]));

                            xtemp = _tile.position.x;
                            ztemp = _tile.position.z;
                        
                            iTween.MoveTo(_tile.gameObject, slots[i].position, tileSpeed);
                            slots[i].position = new Vector3(xtemp, 0, ztemp);

                            break;
                        }
                    }
                }

                break;

            case MoveDir.Down:

                for (int i = 0; i < slots.Count; i++) {

                    if (_tile.position.z - slots[i].position.z == 1) {
                        
                        if (_tile.position.x == slots[i].position.x) {

                            StartCoroutine(LastMove(_tile, slots[i]));

                            xtemp = _tile.position.x;
                            ztemp = _tile.position.z;

                            iTween.MoveTo(_tile.gameObject, slots[i].position, tileSpeed);
                            slots[i].position = new Vector3(xtemp, 0, ztemp);

                            break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Counts one move and broadcasts ReceiveMove with the moved tile to every component on this
    /// object and its children, which includes each tile's NextTileManager.
    /// </summary>
    public void UpdateTiles(Transform _tile) {

        GameManager.Data.Moves += 1;

        gameObject.BroadcastMessage("ReceiveMove", _tile);


        // On the first tutorial level the Hand object is removed once any move completes.
        if (GameManager.Data.CurrentLevelName.Equals("Level-0-1") && GameObject.Find("Hand")) {
            Destroy(GameObject.Find("Hand"));
        }
    }

    /// <summary>
    /// Captures the undo snapshot before waiting, then, after tileSpeed seconds, records the undo
    /// entry and counts the move. A slide that finishes after game over is neither recorded nor
    /// counted, and ResetTile's StopAllCoroutines cancels a pending one.
    /// </summary>
    IEnumerator LastMove(Transform _tile, Transform slot) {

        AudioManager.Play2D("TileSlide");
        
        UndoMove undoMove = new UndoMove();
        undoMove.tile = _tile;
        undoMove.tilePos = _tile.position;
        undoMove.slot = slot;
        undoMove.slotPos = slot.position;

        
        yield return new WaitForSeconds(tileSpeed);

        if (GameManager.Data.IsGameOver) {
            yield break;
        }

        tilesUndo.Add(undoMove);

        UpdateTiles(_tile);
    }

    /// <summary>
    /// Reverts the most recent recorded move by placing the tile and slot back directly, without
    /// animation. The move counter is decreased and ReceiveMove is broadcast again. Undo is refused
    /// once the path is complete or when the history is empty.
    /// </summary>
    public void Undo() {

        if (GameManager.Data.IsPathComplete) {

            return;
        }

        if (tilesUndo.Count == 0) {

            return;
        }

        AudioManager.Play2D("Undo");

        int index = tilesUndo.Count - 1;
        tilesUndo[index].tile.position = tilesUndo[index].tilePos;
        tilesUndo[index].slot.position = tilesUndo[index].slotPos;

        GameManager.Data.Moves -= 1;
        
        gameObject.BroadcastMessage("ReceiveMove", tilesUndo[index].tile);
        tilesUndo.RemoveAt(index);
    }

    private void Update() {
        if (GameManager.Data.IsGameOver)
            return;
        
        if (GameManager.Data.IsPathComplete && !tilesRemoved) {

            // Both coroutines run side by side; the flag below keeps them from being restarted on
            // later frames.
            StartCoroutine("RemoveTiles");
            StartCoroutine("ShowFireworks");

            tilesRemoved = true;
        }

        
        lastMoveTime -= Time.deltaTime;
        tilesUndos = tilesUndo.Count;
    }

    /// <summary>
    /// After 0.5 s, spawns a random-coloured firework at path entries 1, 3, 5 and so on, excluding
    /// the last entry, 0.3 s apart, and destroys each effect after one second. With 6 path points,
    /// only indexes 1 and 3 are used, because 5 &lt; 5 fails.
    /// </summary>
    IEnumerator ShowFireworks() {
        yield return new WaitForSeconds(0.5f);
        
        int index = 1;

        AudioManager.Play2D("Fireworks");
        while (index < path.Count - 1) {

            int rand = Random.Range(1, 4);
            string fireworks = string.Empty;
            
            switch (rand) {
                case 1: fireworks = "FX_Firework_Red"; break;
                case 2: fireworks = "FX_Firework_Blue"; break;
                case 3: fireworks = "FX_Firework_Green"; break;
                default: fireworks = "FX_Firework_Red"; break;
            }

            GameObject _obj = PoolManager.Pools["FX"].Spawn(fireworks, path[index], Quaternion.identity);
            _obj.transform.eulerAngles = new Vector3(270, 0, 0);
            Destroy(_obj, 1);

            index += 2;

            yield return new WaitForSeconds(0.3f);
        }

    }
    
    /// <summary>
    /// Drops every base slab, one every 0.03 s, then makes each tile that does not stand on the
    /// path fall and be destroyed, one every 0.2 s. Tiles on the path stay. TheyCanMove is set only
    /// at the end, so the characters start only after the clear-out.
    /// </summary>
    IEnumerator RemoveTiles() {

        foreach (GameObject _base in bases) {

            Hashtable args = new Hashtable();
            args["easetype"] = iTween.EaseType.easeInQuad;
            args["y"] = -10;
            args["time"] = 1f;
            iTween.MoveTo(_base, args);
            Destroy(_base, 2);
            yield return new WaitForSeconds(0.03f);
        }
        
        NextTileManager[] _tiles = GetComponentsInChildren<NextTileManager>();

        bool onPath = false;
        foreach (NextTileManager _tile in _tiles) {

            onPath = false;
            for (int j = 0; j < path.Count; j++) {

                // Rounding makes the match tolerant of small offsets: a path point at (2.98, 0,
                // 1.02) matches a tile at x=3, z=1.
                if (Mathf.RoundToInt(path[j].x) == Mathf.RoundToInt(_tile.transform.position.x))
                    if (Mathf.RoundToInt(path[j].z) == Mathf.RoundToInt(_tile.transform.position.z)) {
                        onPath = true;
                        break;
                    }
            }

            if (onPath)
                continue;

            Hashtable args = new Hashtable();
            Vector3[] _path = new Vector3[3];
            // The fall path first lifts the tile to y 0.25, then drops it through -2 to -10 over
            // two seconds, just as the object is destroyed.
            _path[0] = new Vector3(_tile.transform.position.x, 0.25f, _tile.transform.position.z);
            _path[1] = new Vector3(_tile.transform.position.x, -2, _tile.transform.position.z);
            _path[2] = new Vector3(_tile.transform.position.x, -10f, _tile.transform.position.z);
            args["path"] = _path;
            args["time"] = 2f;
            iTween.MoveTo(_tile.gameObject, args);
            Destroy(_tile.gameObject, 2);

            AudioManager.Play2D("TileFall");

            yield return new WaitForSeconds(0.2f);
        }

        GameManager.Data.TheyCanMove = true;

        yield return null;
    }

}
