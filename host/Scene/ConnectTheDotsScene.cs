namespace Host.Scene
{
    /// <summary>
    /// The ConnectTheDots page's objects.
    /// </summary>
    public static class ConnectTheDotsScene
    {
        public static void Fill(GameScene scene)
        {
            SceneKit.HomeButton(scene, scene.ConnectTheDots.gameObject);
        }
    }
}
