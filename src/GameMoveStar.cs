/*
 * A collectible star or coin drops into view, then flies to a target transform and reports its
 * value. init stores the start position, target and value, then starts one of two drop coroutines
 * depending on m_IsCoin. Each drop coroutine calls MoveToEnd after a fixed wait, and the injected
 * collect signal can call it sooner. MoveToEnd runs the flight, which raises EndMoveEvent with the
 * value and destroys the parent object.
 */
using UnityEngine; 
using System.Collections;
using System; 

public class GameMoveStar : TabTale.GameView {


    public bool mIsCanPress { get; set; }
    [HideInInspector]
    public int m_StatusValue;
    [HideInInspector]
    public int KeyIndex = 0;

    private Vector3 m_StartPos;
    private Transform m_EndTransform;
    [SerializeField]
    private ParticleSystem m_DownParticle;
    /// <summary>
    /// Lets MoveToEnd start the flight at most once, whether the timer or the collect signal
    /// triggers it.
    /// </summary>
    private bool mIsFinished;
    [HideInInspector]
    public bool IsRemoved;
    [HideInInspector]
    public bool isAdded = false;
    private Transform m_Parent;
    private Coroutine m_DownCoroutine;
    [SerializeField]
    private bool m_IsCoin;


    /// <summary>
    /// The empty default lambdas let these be invoked without a subscriber.
    /// </summary>
    public System.Action<GameMoveStar> StartMoveEvent = (t) => {};
    public System.Action<int> EndMoveEvent = (t) => {};

	[Inject]
	public Game.GameCollectStarSignal collectSingal { get; set; }

	
	protected override void AddListeners ()
	{
		base.AddListeners ();
		collectSingal.AddListener(MoveToEnd);
	}


	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		collectSingal.RemoveListener(MoveToEnd);
	}

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Must run before MoveToEnd, because the flight reads m_EndTransform and m_Parent, which are
    /// set here or by the drop coroutine.
    /// </summary>
    public void init(Vector3 pStartPos, Transform endTransform, int starValue, int index) {
        KeyIndex = index;
        m_StartPos = pStartPos;
        m_EndTransform = endTransform;
        m_StatusValue = starValue;
        if (m_IsCoin)
        {
            m_DownCoroutine = StartCoroutine(moveStart());
        }
        else
        {
            InitOffset();
            m_DownCoroutine = StartCoroutine(moveStarStart());
        }
    }

    private void InitOffset() {
        m_Parent = transform.parent;

        // A start position left of -30 mirrors the parent by turning it 180 degrees about Y.
        if (m_StartPos.x < -30) 
            m_Parent.localEulerAngles = new Vector3(0f, 180f, 0f);

        float offset = UnityEngine.Random.Range(-20f, 20f);
        offset = 0;
        // The parent starts at local x 130, -130 or 65 and then slides to the start x over one
        // second. For example, start x 50 places it at 130 and tweens it to 50.
        if (m_StartPos.x > 30)
        {
            m_Parent.SetLocal_X(130+offset);
        }
        else if (m_StartPos.x < -30)
        {
            m_Parent.SetLocal_X(-130+offset);
        }
        else
        {
            m_Parent.SetLocal_X(65+offset);
        }

        LeanTween.moveLocalX(m_Parent.gameObject, m_StartPos.x, 1f);
    }

    IEnumerator moveStarStart() {
        GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(0.27f);
        ZenmeNia.TallenorAudio.PlaySound(Game.TallenorAudioID.Coins_Drop);
        GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(0.73f);
        m_DownParticle.Play();
        yield return new WaitForSeconds(4f);
        MoveToEnd();
    }

    IEnumerator moveStart() 
    {
        m_Parent = transform.parent;
        LeanTween.moveLocalY(m_Parent.gameObject, 0f, 0.27f);
        yield return new WaitForSeconds(0.27f);
        ZenmeNia.TallenorAudio.PlaySound(Game.TallenorAudioID.Coins_Drop);
        GetComponentInChildren<Animation>().Play();
        m_DownParticle.Play();
        yield return new WaitForSeconds(4f);
        MoveToEnd();
    }

    public void MoveToEnd() 
    {
        if (mIsFinished)
            return;
        mIsFinished = true;
        // Stops the pending drop so its own later MoveToEnd call never happens.
        if (m_DownCoroutine != null) {
            StopCoroutine(m_DownCoroutine);
        }
        StartMoveEvent(this);
        StartCoroutine(IMoveToEnd());
    }

    IEnumerator IMoveToEnd() {
        StopCoroutine("PlayShake");
        m_DownParticle.Play();
        // Cancels the parent's slide or drop tween so it stops moving this child during the
        // flight.
        LeanTween.cancel(m_Parent.gameObject);
        GetComponentInChildren<Animation>().Stop();
        // For example, a star at x 2 with the target at x 6 gives x 4 and a middle point of (3.7,
        // 0, z). That point is used twice as both Bezier control points.
        var x = (transform.position.x + m_EndTransform.position.x)/2;
        Vector3 MiddlePos = new Vector3(x - 0.3f, 0f, transform.position.z);
        Vector3[] paths = {transform.position, MiddlePos, MiddlePos, m_EndTransform.position};
        LeanTween.move(gameObject, paths, 0.6f);
        LeanTween.scale(gameObject, Vector3.one * 0.52f, 0.6f);
        yield return new WaitForSeconds(0.6f);
        if (EndMoveEvent != null) {
            EndMoveEvent(m_StatusValue);
        }
        isAdded = true;
        // Destroying the parent also destroys this object, which is its child.
        Destroy(m_Parent.gameObject);
        ZenmeNia.TallenorAudio.PlaySound(Game.TallenorAudioID.Coin_Star_Bling);
    }

    IEnumerator PlayShake() {
        while (true) {
            // The integer Range excludes its upper bound, so the wait is 3 or 4 seconds.
            var  time= UnityEngine.Random.Range(3, 5);
            yield return new WaitForSeconds(time);
        }
    }
}
