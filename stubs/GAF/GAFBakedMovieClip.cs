// Stand-in for the GAF plug-in's baked movie clip component (namespace GAF.Core): it counts its
// frames as the movie clip stand-in does.
namespace GAF.Core {

	public class GAFBakedMovieClip : GAFMovieClip {
	}
}
