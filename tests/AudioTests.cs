using System.IO;
using UnityEngine;
using Xunit;

// J19: the menu music and the button sounds follow the music and sound settings at once.
public class AudioTests
{
    [Fact]
    public void MusicAndSoundFollowTheirSettings()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run("wait 30\nshow\ntap SettingsMenu\nshow\nwait 2\ntap Music\nshow\ntap SoundEffects\nwait 2\ntap ChangeName\nshow\n"
            + "tap Button2\ntap Music\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        string[] screens = output.Split("--- screen ---");
        Assert.Contains("audio menu_music: playing\n", screens[1]);
        Assert.Contains("audio button_tap: playing\n", screens[2]);
        Assert.Contains("audio menu_music: muted\n", screens[3]);
        Assert.DoesNotContain("audio menu_music: playing", screens[3]);
        Assert.DoesNotContain("audio button_tap", screens[4]);
        Assert.Contains("audio menu_music: playing\n", screens[5]);
    }
}

// The music's fades, in this process (once any fade running has ended): a fade-in after a fade-out,
// finished or halfway, ends at the level the music had before.
[Collection(InProcess.Name)]
public class AudioFadeTests
{
    [Fact]
    public void AFadeInAfterAFadeOutReturnsToTheLevel()
    {
        AudioSource music = AudioManager.Instance.musicSource;
        EngineHost.RunSeconds(1f);
        const float level = 1f;
        music.volume = level;
        music.Play();
        AudioFade.CreateFadeOut(music, 0.5f);
        EngineHost.RunSeconds(1f);
        AudioFade.CreateFadeIn(music, 0.5f);
        EngineHost.RunSeconds(1f);
        Assert.Equal(level, music.volume);
        AudioFade.CreateFadeOut(music, 0.5f);
        EngineHost.RunSeconds(0.25f);
        AudioFade.CreateFadeIn(music, 0.5f);
        EngineHost.RunSeconds(1f);
        Assert.Equal(level, music.volume);
    }
}
