using DeepThought;

/// <summary>
/// Holds the screens' docks as its children, so that a dock's parent is the layout.
/// </summary>
public class GUILayoutFacade : Neuron
{
	//required facade constructor
	public GUILayoutFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<GUILayoutFacade>.Register(this);
	}

	public void AddScreenDock(GUIScreenDock dock)
	{
		if (dock == null)
			return;

		addChild(dock);

		//the flow's location may have been entered before its screen came
		FlowFacade flow = Facades<FlowFacade>.Instance;
		if (flow != null && flow.CurrentLocation == dock.getName() && !dock.active)
			dock.active = true;
	}

	public GUIScreenDock GetDock(string name)
	{
		return tryGetChild(name) as GUIScreenDock;
	}
}
