namespace Host.Scene
{
    /// <summary>
    /// The TraceLetters page's objects.
    /// </summary>
    public static class TraceLettersScene
    {
        public static void Fill(GameScene scene)
        {
            SceneKit.HomeButton(scene, scene.TraceLetters.gameObject);
        }
    }
}
