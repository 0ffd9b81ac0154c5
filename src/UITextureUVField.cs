using UnityEngine;

/// <summary>
/// UITexture의 UV 로드시 사이즈가 큰 battle_troop_bg.png 와 같은 이미지 태그시 전장 전투에서 어둡게 조명이 나타나는 문제로 인해
/// Texture2d 바로 로드시에 LightMapEnvironment 쉐이더 변경후 렌더링이 안되는 문제로 인해 UV 조정해줌
/// </summary>
public class UITextureUVField : MonoBehaviour
{
    [SerializeField] private UITexture m_uiTexture;

	// sprite 같은 Data 및 콤포넌트 없이 대상 Rect 연산 필요
	public Rect _UVRectangle;

	/// <summary>
	/// Texture's UV Rect, 
	/// </summary>
	public Rect UVRectangle
	{
		set
		{
            m_uiTexture.uvRect = value;
		}
	}

	void Update()
	{
        // Applied every frame, so changes to _UVRectangle take effect immediately and override any
        // uvRect set elsewhere.
        UVRectangle = _UVRectangle;
	}

	void OnValidate()
	{
        if (m_uiTexture == null)
            m_uiTexture = GetComponent<UITexture>();        //자기 자신, 잘못 들어갔을 경우 다시 쳐줌

        UVRectangle = _UVRectangle;
    }
}
