namespace MrRight3D{
    //音效类型
    public enum SoundType{
        BtnClick,           //按钮点击
        MenuSwitch,         //页面切换
        Death,              //死亡
        /// <summary>
        /// Revive jumps to 4, so no member has value 3 after Death at 2.
        /// </summary>
        Revive = 4,         //重生
        Victory=5,          //胜利
        Unlock=6,           //解锁皮肤
        Bounce=7,           //弹跳
        LadderIn=8,         //插入梯子
        LadderOut=9,        //拔出梯子
        ProtalIn=10,        //通过传送门
        ProtalOut=11,       //从传送门出来
        PickUpRose=12,      //拾取玫瑰
        SwitchOpen=13,      //案件打开
        Honk=14,            //汽车鸣笛声音
        Dog=15,             //狗叫声
        SavePoint=16,       //保存点
        DrinkBeer=17,       //开始喝啤酒 计分
        Siren=18,           //警告声(幻像出现声音)
        DrowningDeath=19,   //淹死
        /// <summary>
        /// Star1 to Star3 are consecutive, so 20 plus stars minus one picks the sound: two stars
        /// gives 21.
        /// </summary>
        Star1=20,            //通关 一星
        Star2=21,           //通关 二星
        Star3=22,           //通关 三星
        ClearBeer=23,       //清空啤酒  放下啤酒的声音
        TrunAround=24,      // 转身 
        EnterBulletTime=25,      //枪出现
        ExitBulletTime=26,      //枪消失

        /// <summary>
        /// Keep explicit numbers and append new sounds after 27, so existing values stay the same.
        /// </summary>
        Tick = 27,
    }
}
