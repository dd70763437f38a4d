/// <summary>
/// Callback signature invoked when a save finishes, reporting whether it succeeded.
/// </summary>
public delegate void OnSaveComplete(bool success);
