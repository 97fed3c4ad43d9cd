#!/usr/bin/env python3
"""Writes the blank content placeholders under Content/: 1x1 PNG textures, 8x4 collision masks with one
opaque cell, silent SoundEffect .xnb files and the Song .xnb files naming Music/silence.ogg (the .ogg
and the fonts are built separately)."""
import os, struct, zlib

ROOT = os.path.dirname(os.path.abspath(__file__))
F1, F2 = "World/Floor1/", "World/Floor2/"

TEXTURES = {
    "HUD": "LS RS",
    "Intro": "logo logo_part3 sg_logo",
    "Inventory": "arrow arrow_green",
    "Trailer": "coming part3",
    "Extras": "spirit doll MW OW",
    F1 + "Intro/Hallway1": "0311",
    F1 + "Intro/Hallway2": "0300",
    F1 + "Intro/Room1": "0001 water_room_view_2",
    F1 + "Intro/Room2": "doll view_doll_dark view_doll_dark_martin view_martin_gone",
    F1 + "Apartment1/Bathroom": "rope_zoom rope_zoom_norope vinkel1 vinkel1_norope vinkel2",
    F1 + "Apartment1/Bedroom": "bokhylla_zoom_norefill bokhylla_zoom_refill doll_arm_left478x124 doll_arm_right413x172"
        " doll_incomplete doll_leg_left502x168 doll_leg_right463x207 left_arm_attached344x140 left_leg_attached"
        " mask_left_arm mask_left_arm2 mask_left_arm3 mask_left_arm4 mask_left_arm5 mask_left_leg mask_left_leg2"
        " mask_left_leg3 mask_left_leg4 mask_right_arm mask_right_arm2 mask_right_leg mask_right_leg2"
        " right_arm_attached right_leg_attached view1 view1_refill view_bathroom view_door zoom_table_doll"
        " zoom_table_doll_missingparts zoom_table_doll_puttogether zoom_table_nodoll",
    F1 + "Apartment2/Bathroom": "bathtub_shard_zoom bathtub_zoom_blood bathtub_zoom_drapperi bathtub_zoom_empty"
        " bathtub_zoom_shard secret_cryptogram_zoom secret_cryptogram_zoom2 vinkel1_dockarm vinkel1_drapperi"
        " vinkel1_inget_drapperiblod vinkel1_note vinkel2",
    F1 + "Apartment2/Bedroom": "bed_dollarm1 bed_dollarm2 bed_empty1 bed_empty2 bed_zoom1 bed_zoom2 vinkel1 vinkel1_2"
        " vinkel1_bed1 vinkel1_bed2 vinkel1_beddollarm1 vinkel1_beddollarm2 vinkel1_bedempty1 vinkel1_bedempty2"
        " vinkel2 vinkel2_2 vinkel_bathroomdoor1 vinkel_bathroomdoor1_2",
    F1 + "Apartment3": "view1 view2 view3",
    F1 + "Apartment3/Duel": "arrow_down arrow_left arrow_right arrow_up blackboard blackboard_gate corners dot krita"
        " walls_bottom walls_bottom_left_stop walls_bottom_right_stop walls_bottom_stop walls_left walls_left_right"
        " walls_left_stop walls_right walls_right_stop walls_top walls_top_left_stop walls_top_right_stop"
        " walls_top_stop walls_up_down x",
    F1 + "Apartment3/Effect": "o_white_effect1 o_white_effect2 o_white_effect3",
    F1 + "Apartment3/Filter": "filter1 filter2 filter3",
    F1 + "Hallway": "closet_door doll_empty doll_hacksaw exit_view_dollleg exit_view_dollleg2 exit_zoom"
        " exit_zoom_nolamp front_view front_view_nolamp left_view owhite_door_zoom own_door vinkel1_doll_empty"
        " vinkel1_doll_empty2 vinkel1_doll_hacksaw vinkel1_doll_hacksaw2 vinkel3_opendoor_0x495",
    F1 + "Hallway/Closet": "dollleg_zoom dollleg_zoom_empty view_1_boxes view_1_norope view_1_rope view_2",
    F1 + "Hallway/LeftRoom": "left_room left_room_door view_3",
    F2 + "Hallway": "lock_zoom lock_zoom_key view1_blood view1_krok view2 view2_key view_norope view_rope",
    F2 + "Room1": "key_zoom kula spel_zoom spel_zoom_darker spel_zoom_shadow spis_ember spis_ember_handtag spis_ved"
        " vinkel1_ember vinkel1_ved vinkel2 vinkel2_note vinkel_door",
    F2 + "Room1/Collision": "ball_collision board_collision",
    F2 + "Room2": "box table_cryptogram_zoom table_cryptogram_zoom_translation table_empty table_note_387x196"
        " table_photo_lighter view1_lighter_394x149 view1_nolighter_394x149 view1_photo430x125 view2"
        " view2_blade_240x110 view2_box_zoom_blade view2_box_zoom_empty view2_hand415x144 view2_locker_open1"
        " view2_locker_open2 view3",
    F2 + "Room2/Cryptogram/Letters": "a e l m n o r s u v w y",
    F2 + "Room2/Cryptogram/Symbols": " ".join("symbol_%02d" % i for i in range(1, 13)),
    F2 + "Room2/Lock": "lock_zoom",
    F2 + "Room2/Lock/Numbers": " ".join(str(i) for i in range(10)),
}
# The collision images that CursorTriggers take, each with the navigator edges its view turns with
# (L left, R right, D down). In sorted order each marks the first free cell of an 8x4 grid over the
# view (160x180 px a cell) that lies on none of those edges, so no two hotspots overlap and none hides
# an edge; no rectangle hotspot of these views fits in a cell. The ball game's masks above stay blank.
GRID_W, GRID_H = 8, 4
COLLISION = {
    F1 + "Apartment2/Bathroom/Collision/collision_bathtub_zoom_blood": "",
    F1 + "Apartment2/Bathroom/Collision/collision_bathtub_zoom_drapperi": "",
    F1 + "Apartment2/Bedroom/Collision/collision_bathroomdoor": "D",
    F1 + "Apartment2/Bedroom/Collision/collision_bathroomdoor_zoom": "",
    F1 + "Apartment2/Bedroom/Collision/collision_bed": "D",
    F1 + "Apartment2/Bedroom/Collision/collision_bed2": "D",
    F1 + "Apartment2/Bedroom/Collision/collision_bed_zoom": "",
    F1 + "Apartment2/Bedroom/Collision/collision_doorout": "D",
    F1 + "Apartment3/Collision/collision_board": "LD",
    F1 + "Hallway/Collision/collision_closet_rope": "D",
    F1 + "Hallway/Collision/collision_left_door": "LRD",
    F1 + "Hallway/Collision/collision_own_door": "LRD",
    F1 + "Hallway/Collision/collision_skrubb_door": "LRD",
    F1 + "Hallway/Collision/left_room_collision": "D",
    F1 + "Hallway/Collision/left_room_door_collision": "",
    F2 + "Hallway/Collision/collision_hook": "D",
    F2 + "Hallway/Collision/door1_collision": "",
    F2 + "Hallway/Collision/door2_collision": "",
    F2 + "Hallway/Collision/view1_hole": "D",
    F2 + "Hallway/Collision/view1_rope_collision": "D",
    F2 + "Room1/Collision/kollision_door": "LD",
    F2 + "Room1/Collision/kollision_spel": "LR",
    F2 + "Room2/Collision/view3_door": "LD",
}
ITEMS = {
    "Blade": "blade blade_medium", "Coal": "coal coal_medium",
    "CodePaper": "black_paper_inventory coalpaper_blank coalpaper_blank_medium",
    "CodePaperCoal": "black_paper_coal_inventory coalpaper_coal coalpaper_coal_medium",
    "DollArmLeft": "doll_leftarm doll_leftarm_medium", "DollArmRight": "doll_rightarm doll_rightarm_medium",
    "DollLegLeft": "doll_legleft doll_legleft_medium", "DollLegRight": "doll_legright doll_legright_medium",
    "HackSaw": "bigpart bigpart_medium", "HackSawBlade": "bigpart_blade bigpart_blade_medium",
    "HackSawComplete": "all all_medium", "HackSawHandle": "bigpart_handle bigpart_handle_medium",
    "Handle": "handle handle_medium", "Key": "key key_medium", "Lighter": "lighter lighter_medium",
    "Refill": "refill refill_medium", "RefillPhoto": "polaroid refill_photo refill_photo_medium",
    "Rope": "rope rope_medium",
    "SecretCryptogram": "secret_cryptogram secret_cryptogram_inventory secret_cryptogram_medium",
    "Shard": "shard shard_medium",
    "TranslationSymbols": "translation_symbols translation_symbols_examine translation_symbols_medium",
}
MODELS = ("Blade Coal DollArmLeft DollArmRight DollLegLeft DollLegRight HackSaw HackSawBlade HackSawComplete"
          " HackSawHandle Handle Key Lighter LighterEmpty Refill Rope Shard")
ANIMATIONS = {
    "Trailer/Animations/Hallway/": 139, "Trailer/Animations/OW/": 25,
    F1 + "Intro/Room1/Animations/View1/": 7, F1 + "Intro/Room1/Animations/View1to2/": 4,
    F1 + "Intro/Hallway1/Animations/Walk/": 5, F1 + "Intro/Hallway2/Animations/Walk1/": 5,
    F1 + "Intro/Hallway2/Animations/Walk2/": 5, F1 + "Intro/Room2/Animations/Walk/": 3,
    F1 + "Intro/Room2/Animations/TurnMW/": 1, F1 + "Intro/Room2/Animations/MW/": 3,
    F1 + "Apartment1/Bedroom/Animations/DollParts/": 4, F1 + "Apartment1/Bedroom/Animations/DollEyes/": 1,
    F1 + "Apartment1/Bedroom/Animations/DollEyesZoom/": 1,
    F1 + "Apartment2/Bathroom/Animations/Spirit_idle/": 2, F1 + "Apartment2/Bathroom/Animations/Spirit_idle_zoom/": 2,
    F1 + "Apartment2/Bathroom/Animations/Spirit1/": 2, F1 + "Apartment2/Bathroom/Animations/Spirit1_zoom/": 2,
    F1 + "Apartment2/Bathroom/Animations/Spirit_wallbash/": 2,
    F1 + "Apartment2/Bathroom/Animations/Spirit_wallbash_zoom/": 2, F1 + "Apartment2/Bedroom/Animations/Spirit/": 2,
    F1 + "Apartment3/Animations/Water/": 3, F1 + "Apartment3/Animations/Turn/": 1,
    F1 + "Apartment3/Animations/White/": 3,
    F1 + "Hallway/Animations/View3/": 3, F1 + "Hallway/Animations/View3_broken_bars/": 3,
    F1 + "Hallway/Animations/Spirit/": 2, F1 + "Hallway/Closet/Animations/Blood/": 2,
    F2 + "Hallway/Animations/View1/": 2, F2 + "Hallway/Animations/Rope/": 4, F2 + "Hallway/Animations/Blood/": 2,
    F2 + "Room1/Animations/Fan/": 1, F2 + "Room1/Animations/Ball/": 1, F2 + "Room1/Animations/Key/": 1,
    F2 + "Room2/Animations/EmilyLisey/": 2, F2 + "Room2/Animations/Hangman/": 2,
}
VISIBLE = "HUD/a_button HUD/b_button HUD/x_button HUD/cursor HUD/cursor_use HUD/cursor_zoom"
SOUNDS = {
    "Sound": "door_lock_opens door_open",
    "Trailer/Sound": "ambient breath ow wind",
    F1 + "Intro/Sound": "pianoslinga",
    F1 + "Intro/Hallway1/Sound": "breath",
    F1 + "Intro/Room1/Sound": "ambient",
    F1 + "Intro/Room2/Sound": "wallace_flash",
    F1 + "Apartment1/Bedroom/Sound": "dockljud",
    F1 + "Apartment2/Bathroom/Sound": "bash blod_avlopp sheet spirit1 spirit2 spirit3 spirit4",
    F1 + "Apartment2/Bedroom/Sound": "spirit_appear",
    F1 + "Apartment3/Sound": "andning1 andning2 andning3 door_lock",
    F1 + "Apartment3/Duel/Sound": "krita",
    F1 + "Hallway/Sound": "docka_syns metal_bar move_boxes saw",
    F2 + "Hallway/Sound": "dive hook_appear kedja pouring_water pullrope rep1 rep2",
    F2 + "Room1/Sound": "ball_fall ball_hole ball_wall eld kula_rullar",
    F2 + "Room2/Sound": "kol1 kol2 kol3 lock_opens lock_sound locker_open repljud",
}
SONGS, SONG_FILE, SONG_MS = "music1 ambient music3 music4", "silence.ogg", 5000


def write(asset, data):
    path = os.path.join(ROOT, asset)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


def png(width, height, rgba, lit=-1):
    """A width x height PNG of one colour; pixel number lit is opaque white."""
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d))
    rows = b"".join(b"\0" + b"".join(bytes((255,) * 4 if y * width + x == lit else rgba) for x in range(width))
                    for y in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows, 9)) + chunk(b"IEND", b""))


def v7(n):
    out = b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80])
        n >>= 7
    return out + bytes([n])


def xstr(s):
    return v7(len(s.encode())) + s.encode()


def xnb(readers, obj):
    body = v7(len(readers)) + b"".join(xstr("Microsoft.Xna.Framework.Content." + r) + struct.pack("<i", 0)
                                       for r in readers) + v7(0) + obj
    return b"XNBd" + bytes([5, 0]) + struct.pack("<I", 10 + len(body)) + body


def sound(rate=22050, ms=100):
    fmt = struct.pack("<HHIIHHH", 1, 1, rate, rate * 2, 2, 16, 0)
    pcm = bytes(rate * ms // 1000 * 2)
    return xnb(["SoundEffectReader"], v7(1) + struct.pack("<i", len(fmt)) + fmt + struct.pack("<i", len(pcm)) + pcm
               + struct.pack("<iii", 0, len(pcm) // 2, ms))


def main():
    clear, white, black = png(1, 1, (0, 0, 0, 0)), png(16, 16, (255, 255, 255, 255)), png(1, 1, (0, 0, 0, 255))
    textures = [d + "/" + n for d, names in TEXTURES.items() for n in names.split()]
    textures += ["Inventory/Items/%s/%s" % (d, n) for d, names in ITEMS.items() for n in names.split()]
    textures += ["Inventory/Items/%s/Model/0" % m for m in MODELS.split()]
    textures += [d + str(i) for d, count in ANIMATIONS.items() for i in range(count)]
    for t in textures:
        write(t + ".png", clear)
    for t in VISIBLE.split():
        write(t + ".png", white)
    write("HUD/black.png", black)
    free = list(range(GRID_W * GRID_H))
    for t in sorted(COLLISION):
        edges = COLLISION[t]
        cell = next(c for c in free if not ("L" in edges and c % GRID_W == 0 or "R" in edges and c % GRID_W == GRID_W - 1
                                            or "D" in edges and c // GRID_W == GRID_H - 1))
        free.remove(cell)
        write(t + ".png", png(GRID_W, GRID_H, (0, 0, 0, 0), cell))
    effect = sound()
    for d, names in SOUNDS.items():
        for n in names.split():
            write("%s/%s.xnb" % (d, n), effect)
    song = xnb(["SongReader", "Int32Reader"], v7(1) + xstr(SONG_FILE) + v7(2) + struct.pack("<i", SONG_MS))
    for n in SONGS.split():
        write("Music/%s.xnb" % n, song)


if __name__ == "__main__":
    main()
