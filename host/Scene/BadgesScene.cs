namespace Host.Scene
{
    /// <summary>
    /// The Badges page's objects.
    /// </summary>
    public static class BadgesScene
    {
        public static void Fill(GameScene scene)
        {
            SceneKit.HomeButton(scene, scene.Badges.gameObject);
        }
    }
}
