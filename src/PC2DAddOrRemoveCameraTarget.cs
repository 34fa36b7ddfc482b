/// <summary>
/// What a PC2DAddOrRemoveCameraTargetClip does to ProCamera2D's targets when its start is crossed.
/// </summary>
public enum PC2DAddOrRemoveCameraTarget {
	Add,
	Remove
}
