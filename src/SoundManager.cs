using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named sounds in channels that mute together; created on first use of Instance. Nothing is
/// audible here: a played sound counts as playing for TSound.LENGTH seconds of game time, or until
/// stopped when looped; a muted channel is silent, and what plays in it sounds again when un-muted.
/// </summary>
public class SoundManager
{
	// several names of one channel, as the callers write them
	public enum TChannelType
	{
		Music = 0, music = 0, MUSIC = 0,
		Effect = 1, FX1 = 1, FX = 1, Sound = 1,
		UI = 2
	}

	public class TChannel
	{
		private List<TSound> sounds = new List<TSound>();

		public bool Mute { get; set; }

		public TSound getSound(string name)
		{
			return sounds.Find(s => s.Name == name);
		}

		public void addSound(TSound sound) { sounds.Add(sound); }
	}

	private static SoundManager instance = null;
	private TChannel[] channels = { new TChannel(), new TChannel(), new TChannel() };

	public static SoundManager Instance
	{
		get {
			if (instance == null) instance = new SoundManager();
			return instance;
		}
	}

	public TChannel getChannel(TChannelType type) { return channels[(int)type]; }

	// every channel
	public bool Mute
	{
		set { foreach (TChannel channel in channels) channel.Mute = value; }
	}

	// unique: the channel's sound of that name when it has one
	public TSound createSound(string name, TChannelType type, bool unique)
	{
		TChannel channel = getChannel(type);
		TSound sound = unique ? channel.getSound(name) : null;
		if (sound == null) {
			sound = new TSound(name, channel);
			channel.addSound(sound);
		}
		return sound;
	}
}

public class TSound
{
	public const float LENGTH = 0.5f;

	private SoundManager.TChannel channel;
	private bool playing = false;
	private bool loop = false;
	private float endTime = 0f;
	private float volume = 1f;

	public TSound(string name, SoundManager.TChannel pChannel)
	{
		Name = name;
		channel = pChannel;
	}

	public string Name { get; private set; }

	public bool isPlaying { get { return playing && !channel.Mute && (loop || Time.time < endTime); } }

	public void Play(bool pLoop)
	{
		if (volume <= 0f) return;
		loop = pLoop;
		playing = true;
		endTime = Time.time + LENGTH;
	}

	public void Stop() { playing = false; }

	public TSound Volume(float value)
	{
		volume = Mathf.Clamp01(value);
		return this;
	}
}
