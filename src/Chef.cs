/// <summary>
/// Wraps one chef's persisted values: its unlock progress, a state value and a server-provided
/// maximum. A chef whose index is a multiple of chefsPerRestaurant is the main one; it always
/// counts as unlocked and reports full progress. The state value reads as 0 for locked, 1 for
/// unlocked and 2 for new. Unlocked also holds once progress reaches the maximum, even with state
/// 0. AddProgress reports to analytics when progress crosses the maximum.
/// </summary>
public class Chef
{
	private int index;
	public PrefInt progress;
	private PrefInt state;
	private ServerInt maxProgress;
	private bool m_mainChef = false;

	public Chef(PrefInt _progress, ServerInt _maxProgress, int _index, PrefInt _state)
    {
        this.index = _index;
        this.progress = _progress;
        this.maxProgress = _maxProgress;
        this.m_mainChef = index % GeneralStats.chefsPerRestaurant == 0;
        this.state = _state;
    }

    public bool mainChef
    {
        get { return m_mainChef; }
    }

    public string Name()
    {
        return Localization.GetText("animal_names", index);
    }

    public bool Unlocked()
    {
        return mainChef || progress.content >= maxProgress.content || state.content > 0;
    }

    public int Progress()
    {
        if (mainChef)
        {
            return maxProgress.content;
        }
        else
        {
            return progress.content;
        }
    }

    public int MaxProgress()
    {
        return maxProgress.content;
    }

    public bool NewChef()
    {
        return state.content == 2;
    }

    public void SetProgress(int _newProgress)
    {
        progress.SetValue(_newProgress);
    }

    public void Unlock()
    {
        state.SetValue(1);
    }

    public void SetNew(bool _new)
    {
        // Clearing the flag moves a state of 2 to 1 and leaves 0 at 0, so an unlocked chef stays
        // unlocked.
        state.SetValue(_new ? 2 : state.content <= 0 ? 0 : 1);
    }

    public float ProgressPercent()
    {
        // A maximum of zero or less counts as complete, which also avoids a division by zero.
        if (maxProgress.content <= 0)
        {
            return 1f;
        }
        else
        {
            if (mainChef)
            {
                return 1f;
            }
            else
            {
                return ((float)progress.content) / maxProgress.content;
            }
        }
    }

    public void AddProgress(int _clientsServed)
    {
        int prevProgress = progress.content;
        progress.Add(_clientsServed);
        // Fires only on the crossing: with a maximum of 50, going from 45 to 55 reports once, and
        // later adds from 55 do not.
        if (prevProgress < MaxProgress() && progress.content >= MaxProgress()) StaticAnalytics.Got("Character", "char_" + index, GeneralStats.TotalOrders());
    }
}
