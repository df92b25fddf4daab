/*
 * Builds a ghost copy of each prop's starting pose and handles putting props back, the music fades
 * and the two game endings. ScoreTracker's Start coroutine collects the active child TrackObjects
 * and lists those with a Prop in Props. It clones each one not marked skipRepair under a hidden
 * Highlight parent as a mesh-only ghost with its own material and disabled outlines, then calls
 * Initialize. A TrackObject becomes draggable when MoveToTarget's tween ends. Its Update then
 * shows the ghost while the prop is out of place and tweens it back once it is near its slot,
 * removing it from Props.
 */
using cakeslice;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrackObject : MonoBehaviour
{
    [HideInInspector] public Transform originalObject;
    [HideInInspector] public List<Outline> outlines = new List<Outline>();
    [HideInInspector] public List<Renderer> renderers = new List<Renderer>();
    [SerializeField] protected float repairThreshold = 0.5f;
    [SerializeField] public bool skipRepair = false;
    public bool specificTarget = true;
    [SerializeField] protected Transform[] targetTransforms;
    public enum PropType
    {
        None,
        Plant,
        PlantTall,
    }
    public PropType propType = PropType.None;
    public bool canDrag;
    
    private Vector3 targetPosition;
    private Quaternion targetRotation;
    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private Material ghostMaterial;
    private float defaultAlpha;
    private Rigidbody rigidBody;
    
    /// <summary>
    /// Records the pose of highlightTransform as the place the prop is repaired to, and picks one
    /// of targetTransforms at random as the pose MoveToTarget sends it to; dragging stays off until
    /// that move finishes.
    /// </summary>
    public void Initialize(Transform highlightTransform, Material ghostMaterial)
    {
        rigidBody = GetComponent<Rigidbody>();
        originalObject = highlightTransform;
        originalPosition = highlightTransform.position;
        originalRotation = highlightTransform.rotation;
        // Skipped props get no ghost material. With no target transforms the prop keeps its
        // current pose.
        this.ghostMaterial = ghostMaterial;
        if (ghostMaterial != null)
            defaultAlpha = ghostMaterial.color.a;
        if (targetTransforms != null && targetTransforms.Length > 0)
        {
            // The integer overload excludes the upper bound, so every index of targetTransforms
            // can be chosen.
            int random = Random.Range(0, targetTransforms.Length);
            targetPosition = targetTransforms[random].position;
            targetRotation = targetTransforms[random].rotation;
        }
        else
        {
            targetPosition = transform.position;
            targetRotation = transform.rotation;
        }
        canDrag = false;
    }

    /// <summary>
    /// The body is made kinematic so physics does not fight the tweens, and the rotation tween's
    /// completion turns physics and dragging back on. Skipped props and props without a Rigidbody
    /// return here and are not made draggable.
    /// </summary>
    public void MoveToTarget(float moveTime)
    {
        if (skipRepair || rigidBody == null)
            return;

        rigidBody.isKinematic = true;
        Ease ease = Ease.OutExpo;
        transform.DOMove(targetPosition, moveTime).SetEase(ease);
        transform.DORotateQuaternion(targetRotation, moveTime).SetEase(ease).onComplete += OnTargetReached;
    }

    private void OnTargetReached()
    {
        if (rigidBody == null)
            return;

        rigidBody.isKinematic = false;
        canDrag = true;
    }

    public Vector3 DeltaPos => transform.position - originalPosition;
    /// <summary>
    /// Subtracts Euler angles per axis, each in 0 to 360, so a small turn across zero reads large:
    /// 1 degree against an original 359 gives -358.
    /// </summary>
    public Vector3 DeltaEuler => transform.rotation.eulerAngles - originalRotation.eulerAngles;

    /// <summary>
    /// Props that are skipped or not draggable hide their ghost every frame. Distances are squared,
    /// so the default repairThreshold of 0.5 means about 0.71 units from the slot.
    /// </summary>
    protected void Update()
    {
        if (skipRepair || !canDrag)
        {
            ToggleOutlines(false, 0f);
            return;
        }
        if (specificTarget)
        {
            if (DeltaPos.sqrMagnitude > repairThreshold)
                ToggleOutlines(true, 1);
            else
            {
                if (canDrag)
                    RepairTransform();
            }
        }
        else
        {
            // Find closest
            List<Prop> props = ScoreTracker.Instance.Props;

            float dis = DeltaPos.sqrMagnitude;
            TrackObject trackObject = this;
            for (int i = 0; i < props.Count; i++)
            {
                TrackObject obj = props[i].GetComponent<TrackObject>();

                if (obj.canDrag == false || obj.specificTarget || obj.propType != propType || obj == this)
                    continue;
                
                float distance = (transform.position - obj.originalPosition).sqrMagnitude;
                if (distance < dis)
                {
                    trackObject = obj;
                    dis = distance;
                }
            }

            // The ghost shows only when no matching slot, its own included, is within the
            // threshold.
            if (dis > repairThreshold)
            {
                ToggleOutlines(true, 1);
                return;
            }

            // When another prop's slot is nearer, the two props swap pose and velocities. The
            // other prop takes this one's place beside its own slot and is tweened home, while
            // this prop carries on from where the other was. Hand components under this prop let
            // go of it first.
            if (trackObject != this)
            {
                // Take over then switch repair
                Hand[] hands = GetComponentsInChildren<Hand>();
                foreach (Hand hand in hands)
                {
                    hand.ReleaseProp();
                }

                Vector3 tempVelocity = rigidBody.velocity;
                Vector3 tempAngular = rigidBody.angularVelocity;
                Vector3 tempPosition = transform.position;
                Quaternion tempRotation = transform.rotation;
                
                rigidBody.velocity = trackObject.rigidBody.velocity;
                rigidBody.angularVelocity = trackObject.rigidBody.angularVelocity;
                transform.position = trackObject.transform.position;
                transform.rotation = trackObject.transform.rotation;
                
                trackObject.rigidBody.velocity = tempVelocity;
                trackObject.rigidBody.angularVelocity = tempAngular;
                trackObject.transform.position = tempPosition;
                trackObject.transform.rotation = tempRotation;
                
                trackObject.RepairTransform();
            }
            else
            {
                RepairTransform();
            }
        }
    }

    /// <summary>
    /// Stops the body and makes it kinematic so the 0.2 second tween back to the original pose is
    /// not disturbed; the repair sound plays when the rotation tween ends. Removing the Prop from
    /// ScoreTracker.Props takes it out of the nearest-slot search, and clearing canDrag makes
    /// Update hide its ghost from then on.
    /// </summary>
    private void RepairTransform()
    {
        float dur = 0.2f;
        if (rigidBody != null)
        {
            rigidBody.angularVelocity = Vector3.zero;
            rigidBody.velocity = Vector3.zero;
            rigidBody.isKinematic = true;
        }
        transform.DOMove(originalPosition, dur).SetEase(Ease.OutCubic);
        transform.DORotateQuaternion(originalRotation, dur).OnComplete(() => BGMManager.Instance.SFX_RepairDone.Play());

        Prop prop = GetComponent<Prop>();
        if (prop != null)
        {
            ScoreTracker.Instance.Props.Remove(prop);
        }
        canDrag = false;
    }

    /// <summary>
    /// Turns every outline on or off and sets the ghost alpha to alpha times the material's
    /// starting alpha. For example, a starting alpha of 0.4 with alpha 1 gives 0.4. Skipped props
    /// get no outlines, so their null ghost material is never read here.
    /// </summary>
    private void ToggleOutlines(bool toggle, float alpha)
    {
        for (int z = 0; z < outlines.Count; z++)
        {
            outlines[z].enabled = toggle;
            Color color = ghostMaterial.color;
            ghostMaterial.color = new Color(color.r, color.g, color.b, alpha * defaultAlpha);
        }
    }
}

/// <summary>
/// Holds the music and sound effect sources; Instance is whichever BGMManager ran Awake last. Both
/// music fades top out at volume 0.1.
/// </summary>
public class BGMManager : MonoBehaviour
{
    private static BGMManager _instance;
    [SerializeField] private AudioSource _menuMusic;
    [SerializeField] private AudioSource _gameplayMusic;
    [SerializeField] private float _fadeTime;
    public AudioSource SFX_Grab_Ron;
    public AudioSource SFX_Grab_King;
    public AudioSource SFX_Release;
    public AudioSource SFX_RepairDone;
    public AudioSource SFX_Danger;
    public AudioSource SFX_UIWiggle;
    public AudioSource SFX_LogoAnimation;
    public AudioSource[] SFX_Swoosh;
    public AudioSource SFX_Win;
    public AudioSource SFX_Loss;
    public AudioSource SFX_TruckClose;
    public AudioSource SFX_TruckAway;
    public AudioSource SFX_UI;
    public AudioSource SFX_Gotcha;

    public static BGMManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void FadeMenuMusic()
    {
        _menuMusic.Play();
        _menuMusic.volume = 0f;
        StartCoroutine(DoIntroFade());
    }

    /// <summary>
    /// Each step waits a frame, adds Time.deltaTime, and clamps, so the fade ends exactly on 0.1;
    /// with _fadeTime 2, volume is 0.05 after one second. With _fadeTime zero or below the music
    /// stays silent.
    /// </summary>
    private IEnumerator DoIntroFade() 
    {
        float time = 0;
        while (time < _fadeTime)
        {
            yield return null;
            time += Time.deltaTime;
            _menuMusic.volume = Mathf.Clamp01(time / _fadeTime) * 0.1f;
        }
    }
    
    public void FadeGameplayMusic()
    {
        StartCoroutine(DoFade());
    }

    /// <summary>
    /// Starts gameplay music silent and fades menu music from 0.1 to 0 over _fadeTime. It then
    /// waits one second and fades gameplay music up to 0.1 over the same time. The menu source
    /// keeps playing at zero volume.
    /// </summary>
    private IEnumerator DoFade()
    {
        float time = 0;
        _gameplayMusic.Play();
        _gameplayMusic.volume = 0f;
        while (time < _fadeTime)
        {
            yield return null;
            time += Time.deltaTime;
            _menuMusic.volume = (1 - Mathf.Clamp01(time / _fadeTime)) * 0.1f;
        }
        yield return new WaitForSeconds(1f);
        time = 0;
        while (time < _fadeTime)
        {
            yield return null;
            time += Time.deltaTime;
            _gameplayMusic.volume = Mathf.Clamp01(time / _fadeTime) * 0.1f;
        }
    }
}

public class ScoreTracker : MonoBehaviour
{
    public static ScoreTracker Instance;
    [SerializeField] protected Material ghostMaterial;

    public Animation carSequence;
    public Animation badEnding;

    public List<TrackObject> LevelObjects = new List<TrackObject>();
    /// <summary>
    /// Filled with every Prop found at setup, and each one is removed as it is repaired, so
    /// TrackObject.Update searches only unrepaired props.
    /// </summary>
    public List<Prop> Props = new List<Prop>();

    /// <summary>
    /// Ends gameplay and starts the escape on the CarSequence that sits on the same object as
    /// carSequence.
    /// </summary>
    public void OnBurgerStolen()
    {
        FindObjectOfType<GameplayState>().EndGame();
        carSequence.GetComponent<CarSequence>().OnPlayerEscape();
    }

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            OnTimeOut();
        }
    }

    /// <summary>
    /// Ends gameplay, plays the Animation on the scene object named TVScene, and switches the flow
    /// to the OutroBad state.
    /// </summary>
    public void OnTimeOut()
    {
        FindObjectOfType<GameplayState>().EndGame();
        GameObject.Find("TVScene").GetComponent<Animation>().Play();
        FlowManager.Instance.SetState(State.OutroBad);
    }

    protected void Awake()
    {
        Instance = this;
    }

    protected void Start()
    {
        StartCoroutine(IESetup());
    }

    protected IEnumerator IESetup()
    {
        GameObject highlightGO = new GameObject("Highlight");
        // Only active child TrackObjects are found, and they replace any earlier list, while Props
        // is appended to.
        LevelObjects = GetComponentsInChildren<TrackObject>().ToList();
        // Clones made under an inactive parent get no Awake or OnEnable, so their copied scripts
        // never run before they are stripped.
        highlightGO.SetActive(false);
        for (int i = 0; i < LevelObjects.Count; i++)
        {
            TrackObject trackObj = LevelObjects[i];
            Prop prop = trackObj.GetComponent<Prop>();
            if (prop != null)
            {
                Props.Add(prop);
            }
            if (trackObj.skipRepair)
            {
                trackObj.Initialize(trackObj.transform, null);
                continue;
            }
            // The clone is made at the prop's own pose, so Initialize records that starting pose
            // as the repair slot.
            TrackObject highlightObject = Instantiate(trackObj.transform, trackObj.transform.position, trackObj.transform.rotation, highlightGO.transform).GetComponent<TrackObject>();
            // Each prop gets its own copy of the ghost material, so its alpha changes
            // independently of the others.
            Material mat = Instantiate(ghostMaterial);
            trackObj.Initialize(highlightObject.transform, mat);
            // Passing true includes inactive children. The array is taken before any Outline is
            // added, so the new outlines are not destroyed by the loop below.
            Component[] components = highlightObject.GetComponentsInChildren<Component>(true);
            for (int y = 0; y < components.Length; y++)
            {
                if (components[y] is MeshRenderer renderer)
                {
                    Material[] materials = new Material[renderer.materials.Length];
                    for (int m = 0; m < renderer.materials.Length; m++)
                    {
                        materials[m] = mat;
                    }
                    renderer.materials = materials;
                    Outline ol = renderer.gameObject.AddComponent<Outline>();
                    ol.color = 0;
                    ol.enabled = false;
                    trackObj.outlines.Add(ol);
                    trackObj.renderers.Add(renderer);
                }
                else if (!(components[y] is MeshFilter) && !(components[y] is Transform))
                    Destroy(components[y]);
            }
        }

        // Destroy takes effect at the end of the frame, so waiting one frame before activating the
        // parent lets the ghosts appear with only their meshes left.
        yield return null;
        highlightGO.SetActive(true);
    }
}
