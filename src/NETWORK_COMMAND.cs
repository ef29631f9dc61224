/// <summary>
/// Sent as an int string at the head of every message. FOUND_MATCH must be 0: replays send the
/// literal "0" to start.
/// </summary>
public enum NETWORK_COMMAND
{
	FOUND_MATCH = 0,
	ADD_PIPE_COMMAND,
	EXECUTE_PIPE_COMMAND,
	EXECUTE_BUNCH_PIPE_COMMAND,
	IMMEDIATE_NEED_UPDATE,
}
