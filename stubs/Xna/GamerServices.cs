// Plain headless stand-in for XNA Framework 3.1: gamer services.
namespace Microsoft.Xna.Framework.GamerServices {
    // The game calls nothing here; this only lets `using Microsoft.Xna.Framework.GamerServices;` compile.
    public static class Guide {
    }
}
