// Stand-in for CenterSpace's random number generator: GC only constructs one.
namespace CenterSpace.Free {
	public class MersenneTwister {
	}
}
