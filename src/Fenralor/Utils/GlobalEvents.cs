namespace Fenralor.Utils {
    /// <summary>
    /// The dispatcher for events of the whole game, such as flow states becoming active or inactive.
    /// </summary>
    public class GlobalEvents : EventDispatcher, Services.IService {
        public GlobalEvents() : base("GlobalEvents") {
        }
    }
}
