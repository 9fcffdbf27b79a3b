public class State {

	/// <summary>
	/// Validating is the first value, held while the server has not answered yet.
	/// </summary>
	public enum Progress{
		Validating,
		Success,
		Failed,
		Error
	}
}
