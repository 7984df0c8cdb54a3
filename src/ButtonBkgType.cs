/// <summary>
/// Background kinds for buttons; MaxButtonBkgType is 5, the count of kinds before it.
/// </summary>
public enum ButtonBkgType {
	mainBtn = 0,
	mainBtnSm,
	superBtn,
	scoreBkg,
	moon,
	MaxButtonBkgType
}
