/*
 * Stores the device RAM in MB and lowers texture resolution on devices with under 1200 MB.
 */
using UnityEngine;

public class GetMemory : MonoBehaviour {

	int memory;

	void Start () {
		memory = SystemInfo.systemMemorySize;
        PlayerPrefs.SetInt("ram", memory);

		if (memory < 1200 && memory > 850) {
			QualitySettings.masterTextureLimit = 1;} 
		else if (memory <= 850) {
			QualitySettings.masterTextureLimit = 2;}
	}

}
