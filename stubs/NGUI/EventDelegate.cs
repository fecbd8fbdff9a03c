// Stand-in for NGUI's EventDelegate: a callback entry in a widget's event list. The scripts only
// keep a list of them.
public class EventDelegate
{
}
