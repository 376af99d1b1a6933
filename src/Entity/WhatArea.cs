/*
 * Room kinds numbered in order from UnNamed at 0. Bathroom is 7 and MainBathroom is pinned to 9,
 * so 8 is unused; later members count on from 9, ending with EmptyRoom at 24.
 */
namespace WiringAlgo_2_0.Entity
{
    public enum WhatArea
    {
        UnNamed,
        Lobby,
        LivingRoom,
        DiningRoom,
        LivingRoomAndDiningRoom,
        Balcony,
        Kitchen,
        Bathroom,
        MainBathroom = 9,
        SecondrayBathroom,
        MainBedroom,
        SecondrayBedroom,
        ChildrenRoom,
        SeniorRoom,
        Study,
        Cloakroom,
        Storage,
        NannyRoom,
        Laundry,
        LeisureHall,
        FilmHall,
        Aisle,
        Corridor,
        EmptyRoom,
    }
}
