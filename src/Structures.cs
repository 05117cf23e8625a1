public enum CircleTpye{
	Ring, Round
}

public enum PanelSoundName{
	Out, In, Success, Fail, TargetIn, TargetOut
}

public struct MinMaxPoint {
	public int startX;
	public int startY;
	
	public int endX;
	public int endY;	
}

/// <summary>
/// Each selection screen has a FROM_HOME and a FROM_PLAY entry, kept apart from the two play
/// screens.
/// </summary>
public enum TableScreenEnum {
    HOME,								// 首页
	SELECT_COLOR_FROM_HOME,				// 选着底图 上色
    SELECT_COLOR_FROM_PLAY,
	SELECT_PAINT_FROM_HOME,				// 选着黑白图 著色
	SELECT_PAINT_FROM_PLAY, 

	PLAY_COLOR, 						// 上色玩法
	PLAY_PAINT						    // 著色玩法
}
