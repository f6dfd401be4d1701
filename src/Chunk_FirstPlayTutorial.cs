public class Chunk_FirstPlayTutorial : Chunk
{
	public override Chunk_FirstPlayTutorial FirstPlayTutorialAccessor
	{
		get { return this; }
	}
}
