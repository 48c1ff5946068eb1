/*
 * Wraps the player's scene object and finds its child SpriteRenderer named HeroIcon once, in the
 * constructor, so SetPlayerIcon only swaps the sprite.
 */
using UnityEngine;

namespace HotFix_Project.Model
{
    public class Player
    {
        public GameObject GameObject;
        SpriteRenderer HeroIcon;

        public Player(GameObject gameObject)
        {
            this.GameObject = gameObject;
            this.HeroIcon = MyHelpClass.GetChildComponent<SpriteRenderer>(GameObject, "HeroIcon");
        }

        /// <summary>
        /// 设置角色人物界面的头像
        /// </summary>
        /// <param name="sprite"></param>
        public void SetPlayerIcon(Sprite sprite)
        {
            HeroIcon.sprite = sprite;
        }
    }
}
