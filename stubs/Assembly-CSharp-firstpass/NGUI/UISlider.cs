// Stand-in for NGUI's UISlider (the NGUI plug-in): a progress bar that a person drags.
public class UISlider : UIProgressBar { }
