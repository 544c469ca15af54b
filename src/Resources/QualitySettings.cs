/*
 * Loads and saves the audio volumes and the tree and cloud densities through PlayerPrefs, and
 * keeps the densities in statics that other code can read. Start either restores saved values into
 * the sliders or, on the first run, sets default slider values. The Apply methods copy a slider's
 * value into the live setting and store it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySettings : MonoBehaviour {
bool firstTimeLoad;

	public static int treeDensity;

	public static int cloudDensity;

	public Slider treeDensitySlider;
	public Slider cloudDensitySlider;
	
	public Slider sfx;
	public Slider mfx;
	
	void Start () {
	if(PlayerPrefs.GetInt("FirstTimeLoad") == 1 ){
		firstTimeLoad = false;
		}else{
		firstTimeLoad = true;
		// The flag is written at once, so defaults are used only on the first start, even though
		// they are saved only once an Apply method runs.
		PlayerPrefs.SetInt("FirstTimeLoad", 1);
		}
		
	if(firstTimeLoad == false){
		sfx.value = PlayerPrefs.GetFloat("SFXVolume");
		mfx.value = PlayerPrefs.GetFloat("MFXVolume");
	if(treeDensitySlider){
		treeDensitySlider.value = PlayerPrefs.GetInt("TreeDensity");
		treeDensity = PlayerPrefs.GetInt("TreeDensity");
	}else{
		treeDensity = PlayerPrefs.GetInt("TreeDensity");
	}
	
	if(cloudDensitySlider){
		cloudDensitySlider.value = PlayerPrefs.GetInt("CloudDensity");
		cloudDensity = PlayerPrefs.GetInt("CloudDensity");
	}else{
		cloudDensity = PlayerPrefs.GetInt("CloudDensity");
	}
	
	}else{
		// Sets the volume to 60% of the slider's maximum; for example, a maximum of 1 gives 1 -
		// 0.4 = 0.6.
		sfx.value = (sfx.maxValue-sfx.maxValue/2.5f);
		mfx.value = (mfx.maxValue-mfx.maxValue/2.5f);
	if(treeDensitySlider && cloudDensitySlider){
		treeDensitySlider.value = 100;
		cloudDensitySlider.value = 100;
	}}
}
	public void ApplySFX (){
		SoundManager.SFXVolume = sfx.value;
		PlayerPrefs.SetFloat("SFXVolume", sfx.value);
	}
	public void ApplyMFX (){
		SoundManager.MFXVolume = mfx.value;
		PlayerPrefs.SetFloat("MFXVolume", mfx.value);
	}
	public void ApplyTreeDensity () {
		treeDensity = (int)treeDensitySlider.value;
		PlayerPrefs.SetInt("TreeDensity", treeDensity);
	}
	public void ApplyCloudDensity () {
		cloudDensity = (int)cloudDensitySlider.value;
		PlayerPrefs.SetInt("CloudDensity", cloudDensity);
	}
}
