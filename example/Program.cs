// The start: builds the scene "Game", then plays it on typed commands and prints the screen.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

SceneManager.Register("Game", GameScene.Build);
GameScene.Build();
Console.Write(Player.Screen());
string command;
while (!Application.hasQuit && (command = Console.ReadLine()) != null)
{
    if (!Player.Run(command))
    {
        Console.WriteLine($"unknown command: {command}");
        continue;
    }
    Console.Write(Player.Screen());
}
