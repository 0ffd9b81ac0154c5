/*
 * Displays one gacha result cell. Init gives the particle renderer its own material copy with
 * render queue 4000, sets the troop, attack, element, rarity and orb icons from the TurnGachaData,
 * and shows openNode with closeNode hidden. Open swaps openNode for closeNode, and when perform is
 * true also plays the particle and UI sound 58.
 */
using UnityEngine;

public class GUI_TownB_GachaResultTroops : MonoBehaviour {


    [SerializeField]
    private Transform closeNode;
	
	[SerializeField]
	private Transform openNode;

	[SerializeField]
	private UISprite colorIcon;
	
	[SerializeField]
	private UISprite troopsIcon;
	
	[SerializeField]
	private UISprite attackIcon;
	
	[SerializeField]
	private UISprite elementIcon;
	
	[SerializeField]
	private UISprite rarityIcon;
	
    [SerializeField]
    private UISprite nameIcon;
    
    [SerializeField]
    private ParticleSystem openParticle;

	Share.TurnGachaData turnGacha;

	Share.RARITY troopRarity;
	
	public void Init(Share.TurnGachaData data){

		// A new Material is made on each Init so changing renderQueue leaves the shared material
		// used by other cells untouched.
		Renderer renderer = openParticle.renderer;
		var material = new Material(renderer.sharedMaterial);
		material.renderQueue = 4000;
		renderer.material = material;
		
        turnGacha = data;

        troopsIcon.setTroopsIcon(turnGacha.troopsNo);

        attackIcon.spriteName = GUI_SpriteName.Instance.GetAttackType(turnGacha.troopsData.PLVMaster.AttackType);

        elementIcon.spriteName = GUI_SpriteName.Instance.GetElementType(turnGacha.troopsData.PLVMaster.ElementType);

        rarityIcon.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber(turnGacha.rarity);

        nameIcon.gameObject.SetActive(false);
       
        closeNode.gameObject.SetActive(false);
        
        openNode.gameObject.SetActive(true);

        colorIcon.spriteName = GUI_SpriteName.Instance.GetRarityOrbIcon(turnGacha.rarity);
	}

	/// <summary>
	/// perform is false on the Continue path, so cells shown after the GachaOpen sequence skip the
	/// particle and sound.
	/// </summary>
	public void Open(bool perform = true){

		if (perform) {
			openParticle.Play();
            SingletonMonoBehaviour<SoundPlayer>.instance.PlaySE_UI(58);
		}

		openNode.gameObject.SetActive(false);
		
		closeNode.gameObject.SetActive (true);

     }
}
