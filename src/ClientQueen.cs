/*
 * Shows a queen character as a Spine skeleton. It plays stand, win, lose and order animations,
 * tints a brief hit flash, and swaps its skeleton data and material per map and team. Initialize
 * stores the client id, which later picks both the flash colour and the asset folder, then starts
 * the looping stand. An End handler on the animation state sends every finished animation except
 * lose back to the stand loop, and the skin swap detaches that handler while it reloads assets.
 * The flash and the swap share the MaterialPropertyBlock and MeshRenderer set up in Awake.
 */
using UnityEngine;
using System.Collections;
using Spine;
using DG.Tweening;

public class ClientQueen : PineGameObject {
    public const string LOSE_ANIM_NAME = "anim_lose";
    public const string ORDER_1_ANIM_NAME = "anim_oder_1";
    public const string ORDER_2_ANIM_NAME = "anim_oder_2";
    public const string STAND_ANIM_NAME = "anim_stand";
    public const string WIN_ANIM_NAME = "anim_win";

    public Spine.Unity.SkeletonAnimation QueenSkeleton { get; private set; }

    public string ClientID { get; private set; }

    bool _IsAnimating;

    MaterialPropertyBlock _MaterialPropertyBlock;

    MeshRenderer _MeshRenderer;

    protected override void Awake() {
        base.Awake();
        QueenSkeleton = GetComponent<Spine.Unity.SkeletonAnimation>();
        QueenSkeleton.state.End += State_End;

        this._IsAnimating = false;

        _MaterialPropertyBlock = new MaterialPropertyBlock();
        _MeshRenderer = GetComponent<MeshRenderer>();
        _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
    }

    public void Initialize(string clientID) {
        ClientID = clientID;
        PlayStandAnimation();
    }

    public void PlayStandAnimation() {
        SetAnimation(STAND_ANIM_NAME, true);
    }

    public void PlayDeathAnimation() {
        SetAnimation(LOSE_ANIM_NAME, false);
    }

    public void PlayWinAnimation(bool isLoop = false) {
        SetAnimation(WIN_ANIM_NAME, isLoop);
    }

    public void PlayOrderAnimation() {
        // A draw in 0..100 at or above 50 picks the first order animation and anything lower picks
        // the second, so each plays about half the time.
        if (UnityEngine.Random.Range(0f, 100f) >= 50f)
            SetAnimation(ORDER_1_ANIM_NAME, false);
        else
            SetAnimation(ORDER_2_ANIM_NAME, false);
    }

    public void PlayInjureAnimation() {
        InjureAnimation();
    }

    public void RefreshSpineQueen(MINI_MAP mapID) {
        StartCoroutine(ChangeQueenSkinCoroutine(mapID));
    }

    private void State_End(TrackEntry trackEntry) {
        this._IsAnimating = false;
        // The lose animation stays on its final pose and stand needs no restart. Every other
        // finished animation queues stand again after a 0.01 s delay.
        if (!trackEntry.animation.name.Equals(LOSE_ANIM_NAME) && !trackEntry.animation.name.Equals(STAND_ANIM_NAME)) {
            StartCoroutine(SetAnimationDelay(STAND_ANIM_NAME, true));
        }
     }

    private void SetAnimation(string name, bool isLoop = false) {
        // Resetting the pose and zeroing the current track's time and mix time keeps the outgoing
        // animation's bones and progress from carrying into the new one.
        QueenSkeleton.skeleton.SetToSetupPose();
        if (QueenSkeleton.state.GetCurrent(0) != null) {
            QueenSkeleton.state.GetCurrent(0).TrackTime = 0f;
            QueenSkeleton.state.GetCurrent(0).MixTime = 0f;
        }
        QueenSkeleton.state.SetAnimation(0, name, isLoop);
        
        this._IsAnimating = !isLoop;
    }

    IEnumerator SetAnimationDelay(string name, bool isLoop) {
        yield return new WaitForSeconds(0.01f);
        SetAnimation(name, isLoop);
    }

    private void InjureAnimation() {
        int fillPhase = Shader.PropertyToID("_FillPhase");
        int fillColor = Shader.PropertyToID("_FillColor");

        // A flash starts only while the fill phase is zero, so hits that arrive mid-flash are
        // ignored until the previous flash has ended.
        if (_MaterialPropertyBlock.GetFloat(fillPhase) == 0) {
            Color color = Color.red;
            // The home side flashes blue and the other side flashes red.
            if (GameManagerController.Instance.GetIsHome(ClientID))
                color = Color.blue;
            float animTime = 0.4f;
            float fillPhaseValue = 0;
            float desFillPhaseValue = 0.5f;
            _MaterialPropertyBlock.SetColor(fillColor, color);
            _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
            // The fill phase ramps from 0 to 0.5 over 0.2 s and back to 0 over another 0.2 s,
            // pushing the block to the renderer on each step. At the end the fill colour returns
            // to white.
            DOTween.To(() => fillPhaseValue,
                (value) => {
                    _MaterialPropertyBlock.SetFloat(fillPhase, value);
                    _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
                }, desFillPhaseValue, animTime / 2)
                .SetAutoKill(true).SetEase(Ease.Linear).OnComplete(() => {
                    DOTween.To(() => desFillPhaseValue,
                    (value) => {
                        _MaterialPropertyBlock.SetFloat(fillPhase, value);
                        _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
                    }, 0, animTime / 2)
                    .SetAutoKill(true).SetEase(Ease.Linear).OnComplete(() => {
                        _MaterialPropertyBlock.SetColor(fillColor, Color.white);
                        _MaterialPropertyBlock.SetFloat(fillPhase, 0);
                        _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
                    });
                });
        }
    }

    IEnumerator ChangeQueenSkinCoroutine(MINI_MAP mapID) {
        string skePath = string.Empty;
        string materialPath = string.Empty;
        GetQueenInMapPath(mapID, GameManagerController.Instance.GetIsHome(ClientID), out skePath, out materialPath);
        ResourceRequest skeRequest = Resources.LoadAsync<Spine.Unity.SkeletonDataAsset>(skePath);
        ResourceRequest materialRequest = Resources.LoadAsync<Material>(materialPath);

        // Detaching the handler keeps the reload from firing the return-to-stand logic. It is
        // attached again after Initialize, on whichever state the skeleton then holds.
        QueenSkeleton.state.End -= State_End;

        while (!skeRequest.isDone && !skeRequest.isDone)
            yield return null;

        QueenSkeleton.skeletonDataAsset = (skeRequest.asset as Spine.Unity.SkeletonDataAsset);
        _MeshRenderer.material = (materialRequest.asset as Material);
        // Rebuilds the skeleton from the newly assigned data asset before the stand animation is
        // set on it.
        QueenSkeleton.Initialize(true);
        PlayStandAnimation();

        QueenSkeleton.state.End += State_End;
    }

    private void GetQueenInMapPath(MINI_MAP mapId, bool isBlue, out string skeletonDataAssetPath, out string materialPath) {
        string path = string.Empty;
        string affixes = string.Empty;
        // A map value with no case here leaves both path and affix empty, so only the team part
        // and the suffixes form the result.
        switch (mapId) {
            case MINI_MAP.BASIC: {
                    path = GAME_PATH.SPINE_DATA_QUEEN_IN_GRASSLAND_PATH;
                    affixes = GAME_PATH.SPINE_DATA_QUEEN_IN_GRASSLAND_AFFIX;
                    break;
                }
            case MINI_MAP.ICE: {
                    path = GAME_PATH.SPINE_DATA_QUEEN_IN_ICEBERG_PATH;
                    affixes = GAME_PATH.SPINE_DATA_QUEEN_IN_ICEBERG_AFFIX;
                    break;
                }
            case MINI_MAP.SMUG: {
                    path = GAME_PATH.SPINE_DATA_QUEEN_IN_SMUGLAND_PATH;
                    affixes = GAME_PATH.SPINE_DATA_QUEEN_IN_SMUGLAND_AFFIX;
                    break;
                }
            case MINI_MAP.VOLCANO: {
                    path = GAME_PATH.SPINE_DATA_QUEEN_IN_VOCALNO_PATH;
                    affixes = GAME_PATH.SPINE_DATA_QUEEN_IN_VOCALNO_AFFIX;
                    break;
                }
        }

        // For example, with folder P and affix A, a blue queen yields P/<blue
        // folder>/Queen_Blue_SkeA_SkeletonData, plus the same stem ending in _Material.
        if (isBlue) {
            path = path + "/" + GAME_PATH.SPINE_DATA_QUEEN_TEAM_BLUE_FOLDER + "/" + "Queen_Blue_Ske" + affixes;
        }
        else {
            path = path + "/" + GAME_PATH.SPINE_DATA_QUEEN_TEAM_RED_FOLDER + "/" + "Queen_Red_Ske" + affixes;
        }

        skeletonDataAssetPath = path + "_SkeletonData";
        materialPath = path + "_Material";
    }
}
