/*
 * Holds debug flags for sound, time flow and power control. Awake clears the display, sound and
 * m_bTimeFlowCC flags and sets the time scale to 1, leaving m_bTimeFlow, m_bTimeFlow02 and
 * m_bPwControl as serialized.
 */
using UnityEngine;

public class DebugCommands : MonoBehaviour
{
	GUIStyle				ueader;
	GUIStyle				style1;
	GUIStyle				bignumber;

	bool					m_bDisp;
	float					m_fStateTime;
	bool					m_bSoundPlayOff;
	public bool				m_bSoundVolumeOff;
	public bool				m_bSoundVolumeBGMOff;
	public bool				m_bSoundVolumeSEOff;
	public bool				m_bTimeFlow;
	public bool				m_bTimeFlow02;
	// Power Control
	public bool				m_bPwControl;
	public bool				m_bTimeFlowCC;
	float					m_fTimescale = 1.0f;

	void Awake() {
		m_bDisp = false;
		m_fStateTime = 0.0f;
		m_bSoundPlayOff = false;
		m_bSoundVolumeOff = false;
		m_bSoundVolumeBGMOff = false;
		m_bSoundVolumeSEOff = false;
		m_bTimeFlowCC = false;
		m_fTimescale = 1.0f;
	}
	
	void Start(){

	}

	void Update(){

	}
}
