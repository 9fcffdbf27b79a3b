// Stand-in for the phone's barcode scanner: what the camera would see is the next line of standard
// input, handed back as a message to the scene's PanelQR object, the way the phone plug-in does.
using System;
using UnityEngine;

public static class QRScanner {
	public static void LaunchScanner() {
		string code = Console.ReadLine();
		if (code != null) GameObject.Find("PanelQR").SendMessage("OnScanned", code.Trim());
	}
}
