// data class for particle emitter
public class ParticleRecordData {
	
	/// <summary>
	/// Plain field holder; the fields stay zero or false until assigned.
	/// </summary>
	public float timefr;
	public bool isEmitting;
	public float pVel;
	public bool isPlayingSound;
}
