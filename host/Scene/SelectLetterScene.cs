namespace Host.Scene
{
    /// <summary>
    /// The SelectLetter page's objects.
    /// </summary>
    public static class SelectLetterScene
    {
        public static void Fill(GameScene scene)
        {
            SceneKit.HomeButton(scene, scene.SelectLetter.gameObject);
        }
    }
}
