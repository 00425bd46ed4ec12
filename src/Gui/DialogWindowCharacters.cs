/*
 * Dialog window character identifiers, numbered from zero in declaration order.
 */
namespace Gui {
	public enum DialogWindowCharacters {
		AlunoKikai,
		Cindy,
		Hot,
		HoundWar01,
		Mastiff01,
		Mastiff02,
		Red,
		BigBlack,
		Brother,
		Fighter,
		Kikai,
		Mastiff03,
	}
}
