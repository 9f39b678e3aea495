	/// <summary>
	/// Share target platforms, plus the callback contract a table view uses for cell count, cells
	/// and heights.
	/// </summary>
	public enum Platform{
		SINA,
		WEIXIN,
		WEIXIN_CIRCLE,
		QQ,
		QZONE,
		FACEBOOK,
		TWITTER,
	}
 public interface HDTableViewDelegate{                                                         
    	int numberOfCellsInTableView();
        HDTableViewCell cellForIndex(int index);
		float cellHeightForIndex (int index);
 }
