#!/usr/bin/env python3
"""Stand-in for the ADL source-control command-line tools (adl_*) and for tck_profile1.

One program for every tool: each name in tools/ is a wrapper that runs it with its own name.
It answers from a JSON data file (ADL_DATA, else adl_data.json beside this file) of sites,
workspaces with their trees and revisions, promotions, changes and file contents, in the
output formats that GarmeNo's ScmController parses. The current site is the one whose profile
is TCK_NAME. Errors go to stderr as "ADLCMD - <code> <text>" with exit code 1.
"""
import json, os, sys

DATA = json.load(open(os.environ.get("ADL_DATA") or os.path.join(os.path.dirname(os.path.abspath(__file__)), "adl_data.json")))


def fail(code, text):
    sys.stderr.write("ADLCMD - %s %s\n" % (code, text))
    sys.exit(1)


def opt(args, name):
    return args[args.index(name) + 1] if name in args else None


def write(path, text):
    with open(path, "w") as f:
        f.write(text)


def read_ids(path):
    return [line.strip() for line in open(path) if line.strip()]


def workspace(name):
    if name not in DATA["workspaces"]:
        fail("0102", "The workspace %s does not exist" % name)
    return DATA["workspaces"][name]


def revisions(name, tree):
    revs = workspace(name).get("trees", {}).get(tree)
    if revs is None:
        fail("0103", "The workspace %s is not attached to the tree %s" % (name, tree))
    return revs


def revision(ws_rev):
    """Files (soid -> change id) of a revision written <ws>.<tree>.<number or last>."""
    name, tree, number = ws_rev.split(".")
    revs = revisions(name, tree)
    if number == "last":
        return revs[-1]
    if not number.isdigit() or not 0 < int(number) <= len(revs):
        fail("0104", "No revision %s" % ws_rev)
    return revs[int(number) - 1]


def change(chg_id):
    if chg_id not in DATA["changes"]:
        fail("0310", "Unknown software object change %s" % chg_id)
    return DATA["changes"][chg_id]


def ancestors(chg_id):
    result = []
    while chg_id:
        result.append(chg_id)
        chg_id = change(chg_id).get("parent")
    return result


def current_site():
    for site in DATA["sites"]:
        if site["profile"] == os.environ.get("TCK_NAME"):
            return site
    fail("0001", "No site for the profile %s" % os.environ.get("TCK_NAME"))


def ws_line(name, tree, short):
    ws = workspace(name)
    father = ws.get("father")
    fields = ["-"] * (22 if short else 25)
    fields[0:4] = ["_WS", name, ws["id"], tree or "-"]
    fields[8] = father or "<NO_PARENT_NAME>"
    fields[9] = workspace(father)["id"] if father else "<NO_PARENT_ID>"
    fields[13 if short else 18] = ws.get("bsl", "UNDETERMINED")
    fields[21 if short else 24] = "\\_".join(ws.get("levels", [])) or "\\0"
    return " ".join(fields)


def adl_ds_ws(args):
    name, tree = args[0], opt(args, "-tree")
    if "-program" not in args:
        ws = workspace(name)
        print("Workspace %s (%s), father %s" % (name, ws["id"], ws.get("father") or "none"))
    elif tree:
        revisions(name, tree)
        print("_TREE %s %s" % (tree, name))
        print(ws_line(name, tree, False))
    else:
        print(ws_line(name, None, True))


def adl_ls_ws(args):
    tree, out = opt(args, "-tree"), opt(args, "-out")
    if "-to" in args:
        name = opt(args, "-to")
        xml = '<WsList><Ws CaseName="%s" ChgReqWsTyp="%s"/></WsList>' % (name, workspace(name).get("type", "STANDARD"))
    else:
        name = opt(args, "-from")
        revisions(name, tree)
        children = [n for n, ws in sorted(DATA["workspaces"].items()) if ws.get("father") == name and tree in ws.get("trees", {})]
        xml = '<WsList><Tree Name="%s"><Ws CaseName="%s">%s</Ws></Tree></WsList>' % (
            tree, name, "".join('<Ws CaseName="%s"/>' % n for n in children))
    write(out, '<?xml version="1.0" encoding="UTF-8"?>\n' + xml + "\n")


def adl_ls_promo(args):
    name, tree = args[0], opt(args, "-tree")
    revisions(name, tree)
    for p in DATA["promotions"]:
        if p["ws"] == name and p["tree"] == tree:
            collected = "%s.%s.%d" % (p["to"], tree, p["collected"]) if p["state"] == "COLLECTED" else "-"
            print("%s.%s.%d %s %s %s %s %s" % (name, tree, p["rev"], p["date"], p["to"], p["state"], p["user"], collected))


def adl_ls_so_chg_f_cont(args):
    tree, contents = opt(args, "-tree"), []
    for chg_id in read_ids(opt(args, "-so_chg_file")):
        chg = change(chg_id)
        if chg["tree"] != tree:
            fail("0310", "The software object change %s is not in the tree %s" % (chg_id, tree))
        if chg.get("baselined"):
            fail("0311", "The software object change %s is baselined in the tree %s" % (chg_id, tree))
        contents.append(chg["content"])
    write(opt(args, "-out"), "\n".join(contents) + "\n")


def adl_get_file_content(args):
    if args[0] not in DATA["contents"]:
        fail("0320", "Unknown content %s" % args[0])
    write(opt(args, "-file"), DATA["contents"][args[0]])


def soid_change(args):
    soid, ws_rev = args[0][len("soid:"):], opt(args, "-ws_rev")
    files = revision(ws_rev)
    if soid not in files:
        fail("0330", "The software object %s is not in %s" % (soid, ws_rev))
    return soid, files[soid]


def adl_project(args):
    soid, chg_id = soid_change(args)
    write(opt(args, "-file"), DATA["contents"][change(chg_id)["content"]])


def adl_ds_chg(args):
    soid, chg_id = soid_change(args)
    chg = change(chg_id)
    print("__SO %s %s" % (soid, opt(args, "-ws_rev")))
    print("___SO_CHG %s %s %s %s" % (chg_id, soid, chg["tree"], chg["content"]))


def adl_ls_so_chg_anc_to_last(args):
    # Writes the -last changes that are not the -ref change or one of its ancestors.
    refs = [a for r in read_ids(opt(args, "-ref")) for a in ancestors(r)]
    write(opt(args, "-out"), "".join(c + "\n" for c in read_ids(opt(args, "-last")) if c not in refs))


def adl_ls_site(args):
    site = current_site()
    print("%s%s%s" % (site["id"], opt(args, "-sep") or " ", site["name"]))


def tck_profile1(args):
    site = [s for s in DATA["sites"] if s["profile"] == args[0]]
    if not site:
        fail("0001", "Unknown profile %s" % args[0])
    env = dict(site[0].get("env", {}), TCK_NAME=args[0])
    write(args[1], "".join("%s=%s\n" % item for item in sorted(env.items())))


if __name__ == "__main__":
    globals()[sys.argv[1]](sys.argv[2:])
