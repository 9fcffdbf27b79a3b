// Stand-in for the EtceteraAndroid phone plug-in: dialogs and the photo album are the phone's, so
// it prints what the phone would show or save.
using System;

public static class EtceteraAndroid {
	public static void showAlert(string title, string message, string positiveButton) {
		Console.WriteLine("ALERT " + title + ": " + message + " [" + positiveButton + "]");
	}

	// There is no progress dialog on this host to hide.
	public static void hideProgressDialog() {
	}

	public static void saveImageToGallery(string pathToPhoto, string title) {
		Console.WriteLine("SAVE TO GALLERY: " + pathToPhoto + " as " + title);
	}
}
