/*
 * Marks a goal cell. In SOKOBAN mode Awake replaces its sprite, star sprite, light image, particle
 * material and the optional man sprite with box versions. showFinishAnim fires the "finish"
 * trigger on its Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class Target : MonoBehaviour {
    public GameObject shadow;
    public GameObject star;
    public GameObject light;
    public Sprite boxBg;
    public Sprite boxStar;
    public Sprite boxLight;
    public Renderer particle;
    public Material matBox;

    public Image man;
    public Sprite manSpBox;

    private Animator anim;

	// Use this for initialization
    private void Awake() {
        // Reads the mode in Awake, so LevelManager.mode must be set before this object is created.
        if (LevelManager.mode == GameMode.SOKOBAN) {
            GetComponent<SpriteRenderer>().sprite = boxBg;
            star.GetComponent<SpriteRenderer>().sprite = boxStar;
            light.GetComponent<Image>().overrideSprite = boxLight;
            particle.material = matBox;
            if (man != null) {
                man.overrideSprite = manSpBox;
            }
        }
        anim = GetComponent<Animator>();
    }

    void Start() {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void showFinishAnim() {
        anim.SetTrigger("finish");
    }
}
