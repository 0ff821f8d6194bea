/*
 * Handles hits on a penalty bag. A chakram entering its trigger adds the penalty through the game
 * manager, plays the hit sound and effect, and swaps in a random hit texture. Contact with terrain
 * only spawns the effect.
 */
using UnityEngine;

public class PenaltyBagController : MonoBehaviour {
    public int PenltyScore = 200;
    private GameManagerController gameManagerController;
    public GameObject HitParticleEffectPref;
    public Renderer HitRenderer;
    public Texture[] HitTextures;
	// Use this for initialization
	void Start () {
        gameManagerController = GameObject.FindGameObjectWithTag(Tags.GameManagerTag).GetComponent<GameManagerController>();
	}
    void OnTriggerEnter(Collider c)
    {
        if (c.transform.tag == Tags.ChakramTag)
        {
            gameManagerController.AddPenaltyBonus(PenltyScore, c.transform.position);
            // The sound isn't restarted while it is already playing, so rapid hits don't cut it
            // off.
            if (audio && !audio.isPlaying) audio.Play();
            StartEffect(c.transform.position);
            if (HitRenderer)
            {
                // HitTextures must hold at least one texture when HitRenderer is set; the int
                // Random.Range picks any index up to Length-1.
                HitRenderer.material.mainTexture = HitTextures[UnityEngine.Random.Range(0, HitTextures.Length)];
            }
        }
        else if (c.transform.tag == Tags.TerrainMeshTag)
            StartEffect(c.transform.position);
    }
    private void StartEffect(Vector3 position)
    {
        if(HitParticleEffectPref)
            Instantiate(HitParticleEffectPref, position, Quaternion.identity);
    }
}
