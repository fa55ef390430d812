/// <summary>
/// Kinds of in-app purchase. hint is the only one.
/// </summary>
public enum IAPType {
	hint
}
