// Stand-in for the EtceteraAndroid phone plug-in: dialogs are the phone's, so it prints what the
// phone would show; the photo album is a folder beside the app's data.
using System;
using System.IO;

public static class EtceteraAndroid {
	public static void showAlert(string title, string message, string positiveButton) {
		Console.WriteLine("ALERT " + title + ": " + message + " [" + positiveButton + "]");
	}

	// There is no progress dialog on this host to hide.
	public static void hideProgressDialog() {
	}

	public static void saveImageToGallery(string pathToPhoto, string title) {
		Console.WriteLine("SAVE TO GALLERY: " + pathToPhoto + " as " + title);
		string album = Directory.CreateDirectory(Path.Combine(UnityEngine.Application.persistentDataPath, "Album")).FullName;
		File.Copy(pathToPhoto, Path.Combine(album, title), true);
	}
}
