/// <summary>
/// Creates one shared locator on first use; its constructor stores itself in _instance, so
/// GetRiderController can read _instance once Instance has run, and every slot shares one model
/// builder.
/// </summary>
public class RiderServiceLocator
{
    private static RiderServiceLocator _instance;
    private RiderControllerFactory _controllerFactory;
    private RiderModelBuilder _modelBuilder;

    private RiderServiceLocator()
    {
        _instance = this;
        _controllerFactory = new RiderControllerFactory();
        _modelBuilder = new RiderModelBuilder();
    }

    private static RiderServiceLocator Instance
    {
        get
        {
            return _instance ?? new RiderServiceLocator();
        }
    }

    public static IRiderState GetRiderController(int slot)
    {
        return Instance._controllerFactory.CreateController(slot, _instance._modelBuilder);
    }
}
