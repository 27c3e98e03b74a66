/*
 * Stores one car's shop and driving values, its two weapon objects and its body material as
 * Inspector-set fields, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_car_setting : MonoBehaviour
{
    [Header("Цена машины")]
    public int price_car = 5000;
    [Header("Защита от оружия")]
    public int armor;
    [Header("Максимальная скорость машины")]
    public int max_speed = 180;
    [Header("Ускорение")]
    public int acceleration = 3000;

    public GameObject gun_rocket;
    public GameObject mini_gun;

    public Material material_car_body;


}
