# Stand-in for the ADL source-control commands and mkrtv, for running this project off Windows; not the real tool.
"""On-disk store and the adl_* commands of the stand-in.

Store layout under $ADL_ROOT:
  levels                          tool levels, one a line: the level, then the NAME=VALUE pairs its
                                  profile sets (written by adl_seed; a bare level sets nothing)
  workspaces/<ws>/ws.json         the workspace record (see new_ws)
  workspaces/<ws>/versions/<rel>  checked-in content of each declared file
  workspaces/<ws>/co/<rel>        image snapshot taken at check-out (for adl_unco)
Entry point: run(name, args, env, cwd) -> exit code; env may be changed (adl_ch_ws).
"""
import difflib
import json
import os
import shutil
import subprocess
import sys
import tempfile
import time

TXT = ('c cc cpp cxx h hh hpp hxx idl m mk txt xml json ini cs py java js html htm css csv md rc def '
       'bat cmd sh properties cfg yml yaml sql lst dic').split()
BIN = 'bin dll exe lib a so o obj png jpg jpeg gif bmp ico zip gz pdf doc docx xls xlsx'.split()
TYPES = dict([(e, 'txt') for e in TXT] + [(e, 'bin') for e in BIN])
OBJ = ('FRAMEWORK', 'MODULE', 'DATA')
VALOPTS = {'-out', '-sep', '-parent_ws', '-tree', '-dir', '-image', '-resp', '-type', '-desc', '-from',
           '-merge_info', '-cr', '-ws', '-ws_rev', '-sofilt', '-chg', '-tool', '-flag'}
RTV = 'RuntimeView'  # the runtime view's folder in the image: files only, so no tree shows it as a framework
NO_WS = {'adl_mk_ws', 'adl_ch_ws', 'adl_rm_ws', 'adl_link_ws', 'adl_ls_type', 'tck_list', 'tck_profile'}

class Fail(Exception):
    """A command failure: message on stderr (or stdout when out=True), exit code 1."""
    def __init__(self, msg, out=False):
        super().__init__(msg)
        self.out = out

def now():
    return time.strftime('%Y/%m/%d-%H:%M:%S')

def norm(p):
    return p.replace('\\', '/')

class Ctx:
    def __init__(self, name, args, env, cwd):
        self.name, self.env, self.cwd = name, env, cwd
        self.pos, self.opts = [], {}
        it = iter(args)
        for a in it:
            if a.startswith('-') and len(a) > 1:
                k = a.lower()
                self.opts[k] = next(it, '') if k in VALOPTS else True
            elif a.strip():
                self.pos.append(a.strip())
        self.user = env.get('USER') or env.get('USERNAME') or 'user'
        r = env.get('ADL_ROOT')
        self.root = os.path.normpath(norm(r)) if r else None

    def has(self, o):
        return o in self.opts

    def opt(self, o, default=None):
        v = self.opts.get(o, default)
        return default if v is True else v

    def absp(self, p):
        return os.path.normpath(os.path.join(self.cwd, norm(p.strip())))

# ---------------------------------------------------------------- store
def wsdir(c, n):
    if not c.root:
        raise Fail('ADL_ROOT is not set: no store to work on')
    return os.path.join(c.root, 'workspaces', n)

def load(c, n, must=True):
    p = os.path.join(wsdir(c, n), 'ws.json') if n else ''
    if p and os.path.isfile(p):
        with open(p) as f:
            return json.load(f)
    if must:
        raise Fail('Workspace %s does not exist' % n)
    return None

def save(c, ws):
    d = wsdir(c, ws['name'])
    os.makedirs(d, exist_ok=True)
    with open(os.path.join(d, 'ws.json.tmp'), 'w') as f:
        json.dump(ws, f, indent=1, sort_keys=True)
    os.replace(os.path.join(d, 'ws.json.tmp'), os.path.join(d, 'ws.json'))

def cur(c):
    n = c.env.get('ADL_WS')
    if not n:
        raise Fail('ADL_WS is not set: no current workspace (use adl_ch_ws first)')
    return load(c, n)

def vpath(c, wsname, rel, kind='versions'):
    return os.path.join(wsdir(c, wsname), kind, rel)

def img(ws, rel=''):
    return ws['dir'] + ('/' + rel if rel else '')

def copy(src, dst):
    os.makedirs(os.path.dirname(dst), exist_ok=True)
    shutil.copyfile(src, dst)

def read(p):
    try:
        with open(p, 'rb') as f:
            return f.read()
    except OSError:
        return None

def under(keys, rel):
    return [k for k in keys if not rel or k == rel or k.startswith(rel + '/')]

def live(ws, rel):
    e = ws['elems'].get(rel)
    return e if e and not e.get('removed') else None

def relp(c, ws, p):
    """Path (absolute, cwd-relative or workspace-relative) -> workspace-relative path with '/'."""
    p = norm(p.strip())
    d = os.path.normpath(ws['dir'])
    cands = [os.path.normpath(os.path.join(c.cwd, p))]
    if not os.path.isabs(p):
        cands.append(os.path.normpath(os.path.join(d, p)))
    rels = []
    for a in cands:
        if a == d:
            rels.append('')
        elif a.startswith(d + '/'):
            rels.append(a[len(d) + 1:])
    for r in rels:
        if r in ws['elems'] or os.path.exists(img(ws, r)):
            return r
    if rels:
        return rels[0]
    raise Fail('%s is not in the image of workspace %s' % (p, ws['name']))

def view(c, name):
    """rel -> (element, holder ws name) over ws `name` and its parents (nearest first), live only."""
    m, seen = {}, set()
    while name and name not in seen:
        seen.add(name)
        ws = load(c, name, must=not m and len(seen) == 1)
        if not ws:
            break
        for r, e in ws['elems'].items():
            m.setdefault(r, (e, ws['name']))
        name = ws.get('parent')
    return {r: v for r, v in m.items() if not v[0].get('removed')}

def owner_obj(m, rel):
    parts = rel.split('/')
    for i in range(len(parts), 0, -1):
        r = '/'.join(parts[:i])
        if r in m and m[r][0]['type'] in OBJ:
            return r
    return None

def curcs(ws):
    for cs in ws['css']:
        if cs['id'] == ws.get('cur_cs') and cs['state'] == 'OPENED':
            return cs
    return None

def mark(ws, rel, action):
    """Record a local change (action) of an element, or cancel it (action None)."""
    e = ws['elems'][rel]
    for cs in ws['css']:
        if cs['id'] == e.get('cs') and not cs.get('promoted') and action is None:
            cs['elems'].pop(rel, None)
    if action == 'adl_ci' and e.get('chg') == 'adl_mk_elem':
        action = 'adl_mk_elem'
    e['chg'], e['pub'] = action, False
    if action:
        e.setdefault('hist', []).append([now(), action, ws['name'], ws.get('cur_cs') or '-'])
        cs = curcs(ws)
        if cs:
            cs['elems'][rel] = action
            e['cs'] = cs['id']
    else:
        e.pop('cs', None)

def drop(c, ws, rel):
    mark(ws, rel, None)
    del ws['elems'][rel]
    unco_file(c, ws, rel, restore=False)

def unco_file(c, ws, rel, restore=True):
    if ws['cos'].pop(rel, None) is None:
        return
    snap = vpath(c, ws['name'], rel, 'co')
    if restore:
        src = snap if os.path.isfile(snap) else vpath(c, ws['name'], rel)
        if os.path.isfile(src):
            copy(src, img(ws, rel))
    if os.path.isfile(snap):
        os.remove(snap)

def declare(c, ws, rel, typ, ftype=None, resp=None, owner=None):
    old = ws['elems'].get(rel) or {}
    ws['elems'][rel] = {'type': typ, 'ftype': ftype, 'owner': owner or ws['name'], 'resp': resp or c.user,
                        'tree': (ws['trees'] or ['-'])[0], 'ver': old.get('ver', 0) + 1,
                        'pver': old.get('pver'), 'hist': old.get('hist', []), 'created': now()}
    mark(ws, rel, 'adl_ci' if old.get('pver') is not None else 'adl_mk_elem')
    if typ in OBJ and rel not in ws['attached']:
        ws['attached'].append(rel)

def take(c, ws, rel, e, holder, force=False):
    """Copy element rel of ws `holder` (parent chain) into ws; returns 1 when something was taken."""
    we = ws['elems'].get(rel)
    if we and not force and (we.get('chg') or rel in ws['cos'] or we.get('pver') == e.get('ver')):
        return 0
    ne = {k: v for k, v in e.items() if k not in ('chg', 'pub', 'cs', 'hist', 'removed', 'prev')}
    ne.update(pver=e.get('ver', 1), hist=(we or {}).get('hist', []) + [[now(), 'adl_attach', holder, '-']])
    ws['elems'][rel] = ne
    if e['type'] == 'FILE':
        copy(vpath(c, holder, rel), vpath(c, ws['name'], rel))
        copy(vpath(c, holder, rel), img(ws, rel))
    else:
        os.makedirs(img(ws, rel), exist_ok=True)
    return 1

def emit(c, lines):
    text = ''.join(l + '\n' for l in lines)
    if c.has('-out'):
        with open(c.absp(c.opt('-out')), 'w') as f:
            f.write(text)
    else:
        sys.stdout.write(text)

def udiff(a, b, la, lb):
    A = (a or b'').decode('utf-8', 'replace').splitlines()
    B = (b or b'').decode('utf-8', 'replace').splitlines()
    for l in difflib.unified_diff(A, B, la, lb, lineterm=''):
        print(l)

def which(name, path):
    """Program `name` on PATH, whose entries may be separated by ':' or ';'; None when not found."""
    name = norm(name)
    if '/' in name:
        return name if os.path.isfile(name) and os.access(name, os.X_OK) else None
    dirs = [d for part in (path or '').split(os.pathsep) for d in part.split(';') if d]
    return shutil.which(name, path=os.pathsep.join(dirs))

def difftool(c, base, rel, work):
    """Runs the compare tool named by ADL_DIFF_TOOL on a temporary file holding `base` and the file
    `work`; False when ADL_DIFF_TOOL is unset."""
    tool = c.env.get('ADL_DIFF_TOOL')
    if not tool:
        return False
    exe = which(tool, c.env.get('PATH'))
    if not exe:
        raise Fail('%s: compare tool %s (ADL_DIFF_TOOL) not found on PATH' % (c.name, tool))
    fd, tmp = tempfile.mkstemp(prefix='adl_base_', suffix='_' + os.path.basename(rel))
    try:
        with os.fdopen(fd, 'wb') as f:
            f.write(base or b'')
        sys.stdout.flush()
        sys.stderr.flush()
        subprocess.run([exe, tmp, work], cwd=c.cwd, env=c.env, stdout=sys.stdout, stderr=sys.stderr)
    finally:
        os.remove(tmp)
    return True

def files_of(c, ws, rels):
    out = []
    for a in rels:
        r = relp(c, ws, a)
        e = live(ws, r)
        if not e or e['type'] != 'FILE':
            raise Fail('%s is not a declared element of workspace %s' % (r or a, ws['name']))
        out.append(r)
    if not out:
        raise Fail('%s: no element given' % c.name)
    return out

def block(ws, r, depth):
    e = ws['elems'][r]
    h = e.get('hist') or [[e.get('created') or now(), e.get('chg'), ws['name'], '-']]
    lines = ['_SOFT_OBJ;%s;%s' % (r, e['type']),
             '_VERSION;%s;%d;%s' % (r, e.get('ver', 1), 'PUBLISHED' if e.get('pub') else 'NOT_PUBLISHED')]
    if depth > 1:
        lines.append('_ATTR;%s;%s;%s' % (r, e.get('ftype') or 'DIR', e.get('resp') or '-'))
    return lines + ['____CREATED;%s;%s;%s;%s' % (ws['name'], e.get('resp') or '-', e['chg'], h[-1][0])]

def cs_get(ws, c):
    if not c.pos:
        raise Fail('%s: no change set given' % c.name)
    for cs in ws['css']:
        if cs['id'] == c.pos[0]:
            return cs
    raise Fail('Change set %s does not exist in workspace %s' % (c.pos[0], ws['name']))

def desc(cs):
    return cs.get('desc') or '\\0'

# ---------------------------------------------------------------- workspaces
def new_ws(c, name, parent, trees, d, flags=()):
    if load(c, name, False):
        raise Fail('adl_mk_ws FAILED: workspace %s already exists' % name)
    os.makedirs(d, exist_ok=True)
    ws = {'name': name, 'parent': parent, 'trees': trees, 'dir': d, 'flags': list(flags), 'created': now(),
          'user': c.user, 'elems': {}, 'attached': [], 'cos': {}, 'css': [], 'ncs': 0, 'cur_cs': None,
          'merges': [], 'promos': [], 'moved': {}, 'synced': None, 'photo': None}
    save(c, ws)
    return ws

def c_mk_ws(c):
    if not c.pos or not c.opt('-dir'):
        raise Fail('adl_mk_ws FAILED: usage adl_mk_ws <ws> -parent_ws <p> -dir <dir>')
    name, p = c.pos[0], c.opt('-parent_ws')
    pw = load(c, p, False) if p else None
    if not pw:
        raise Fail('adl_mk_ws FAILED: parent workspace %s does not exist' % (p or '(none given)'))
    trees = [c.opt('-tree')] if c.opt('-tree') else (pw['trees'] if pw else ['MainTree'])
    if pw and c.opt('-tree') and c.opt('-tree') not in pw['trees']:
        raise Fail('adl_mk_ws FAILED: tree %s is not a tree of %s' % (c.opt('-tree'), p))
    if c.has('-all_trees') and pw:
        trees = list(pw['trees'])
    d = c.absp(c.opt('-dir'))
    if not c.has('-local_dir'):
        d = d + '/' + name
    try:
        ws = new_ws(c, name, p, trees, d, [c.opt('-flag')] if c.opt('-flag') else [])
    except OSError as e:
        raise Fail('adl_mk_ws FAILED: %s' % e)
    print('Workspace %s created (parent %s, tree %s), image %s' % (name, p or '-', ','.join(trees), ws['dir']))

def c_ch_ws(c):
    if not c.pos:
        raise Fail('adl_ch_ws: no workspace given')
    ws = load(c, c.pos[0])
    c.env['adl_image_dos_dir'] = ws['dir']
    c.env['ADL_WS'] = ws['name']

def c_link_ws(c):
    ws = load(c, c.pos[0] if c.pos else '')
    t = c.opt('-tree')
    if not t:
        raise Fail('adl_link_ws: -tree is required')
    if t not in ws['trees']:
        ws['trees'].append(t)
    save(c, ws)
    print('Workspace %s linked to tree %s' % (ws['name'], t))

def c_rm_ws(c):
    ws = load(c, c.pos[0] if c.pos else '')
    kids = [n for n in os.listdir(os.path.join(c.root, 'workspaces'))
            if (load(c, n, False) or {}).get('parent') == ws['name']]
    if kids:
        raise Fail('Workspace %s still has child workspaces: %s' % (ws['name'], ' '.join(kids)))
    shutil.rmtree(wsdir(c, ws['name']))
    shutil.rmtree(ws['dir'], ignore_errors=True)
    print('Workspace %s removed' % ws['name'])

def c_ds_ws(c):
    ws = load(c, c.pos[0]) if c.pos else cur(c)
    f = ws['flags']
    # One _WS line per tree image (field 3 = the tree), each followed by its __WS_STATUS line.
    sync = 'NOT_SYNCHRONIZED' if ws.get('parent') and incoming(c, ws)[1] else 'SYNCHRONIZED'
    pub = 'NOT_PUBLISHED' if any(e.get('chg') and not e.get('pub') for e in ws['elems'].values()) else 'PUBLISHED'
    lines = []
    for t in ws['trees'] or ['-']:
        lines += [';'.join(['_WS', ws['name'], ws['dir'], t, ws['user'], ','.join(ws['trees']) or '-',
                            'ACTIVE', str(len(ws['elems'])), ws.get('parent') or '-', 'IMAGE',
                            ws.get('photo') or ws['created'], str(len(ws['cos'])), str(len(ws['css'])),
                            'SYNC_CMD_FORBIDDEN' if 'SYNC_CMD_FORBIDDEN' in f else 'SYNC_CMD_ALLOWED',
                            'PROMOTE_CMD_FORBIDDEN' if 'PROMOTE_CMD_FORBIDDEN' in f else 'PROMOTE_CMD_ALLOWED',
                            ws.get('synced') or 'NEVER_SYNCED']),
                  '__WS_STATUS;%s;%s;%s' % (sync, pub, 'NOT_PROMOTED' if pending(ws, t) else 'PROMOTED')]
    emit(c, lines + ['__IMAGE_IN_TREE;%s;%s' % (ws['name'], t) for t in ws['trees']])

# ---------------------------------------------------------------- frameworks
def c_ls_fw(c):
    if c.opt('-ws'):
        if not load(c, c.opt('-ws'), False):
            raise Fail('#ERR# workspace %s does not exist' % c.opt('-ws'), out=True)
        m = view(c, c.opt('-ws'))
    else:
        m = view(c, cur(c)['name'])
    mine = load(c, c.env.get('ADL_WS'), False) if c.env.get('ADL_WS') else None
    t = c.opt('-tree')
    objs = sorted(r for r, (e, h) in m.items() if e['type'] in OBJ and (not t or e.get('tree') == t))
    want = [norm(p).strip('/') for p in c.pos]
    for w in want:
        if w not in objs:
            raise Fail('#ERR# %s is not a framework or module here' % w, out=True)
    if want:
        objs = [r for r in objs if any(r == w or (c.has('-mod') and r.startswith(w + '/')) for w in want)]
    # FULLPATH;TYPE;LOCAL|0;owner;tree (the tree that supplies the object, as -tree takes it)
    emit(c, [';'.join([r, m[r][0]['type'], 'LOCAL' if mine and live(mine, r) else '0',
                       m[r][0].get('resp') or '-', m[r][0].get('tree') or '-']) for r in objs])

def c_attach(c):
    ws = cur(c)
    if not ws.get('parent'):
        raise Fail('#ERR# workspace %s has no parent to attach from' % ws['name'], out=True)
    m = view(c, ws['parent'])
    targets = []
    if c.has('-attached_fw_mod'):
        targets = [(r, False) for r in ws['attached'] if r in m]
    for a in c.pos:
        r = norm(a).strip('/')
        if r not in m or m[r][0]['type'] not in OBJ:
            raise Fail('#ERR# %s is not a framework, module or data of workspace %s' % (r, ws['parent']), out=True)
        if '/' in r:
            targets.append((r.split('/')[0], False))
        targets.append((r, c.has('-mod') and m[r][0]['type'] == 'FRAMEWORK'))
    if not targets and not c.has('-attached_fw_mod'):
        raise Fail('#ERR# adl_attach: nothing to attach', out=True)
    n, done = 0, set()
    for r, mods in targets:
        objs = [r] + ([o for o in sorted(m) if o.startswith(r + '/') and m[o][0]['type'] in OBJ] if mods else [])
        for o in objs:
            if o in done:
                continue
            done.add(o)
            if o not in ws['attached']:
                ws['attached'].append(o)
            for rel in sorted(x for x in under(m, o) if owner_obj(m, x) == o):
                n += take(c, ws, rel, *m[rel])
            print('Attached %s %s from workspace %s' % (m[o][0]['type'].lower(), o, m[o][1]))
    save(c, ws)
    print('%d element(s) copied into workspace %s' % (n, ws['name']))

def c_detach(c):
    ws = cur(c)
    for a in c.pos:
        rel = relp(c, ws, a)
        keys = under(list(ws['elems']), rel)
        if not rel or not keys:
            raise Fail('%s is not declared in workspace %s' % (a, ws['name']))
        for k in keys:
            drop(c, ws, k)
        ws['attached'] = [o for o in ws['attached'] if o not in keys]
        if os.path.isdir(img(ws, rel)):
            shutil.rmtree(img(ws, rel))
        elif os.path.exists(img(ws, rel)):
            os.remove(img(ws, rel))
        print('%s detached from workspace %s (%d element(s))' % (rel, ws['name'], len(keys)))
    save(c, ws)

def mk_decl(c, typ):
    ws = cur(c)
    if not c.pos:
        raise Fail('%s: no directory given' % c.name)
    for a in c.pos:
        rel = relp(c, ws, a.strip('"'))
        if not rel:
            raise Fail('%s: %s is the workspace root' % (c.name, a))
        if live(ws, rel):
            raise Fail('%s: %s is already declared in workspace %s' % (c.name, rel, ws['name']))
        os.makedirs(img(ws, rel), exist_ok=True)
        declare(c, ws, rel, typ, resp=c.opt('-resp'))
        print('%s %s created in workspace %s' % (typ.capitalize(), rel, ws['name']))
    save(c, ws)

def c_mk_elem(c):
    ws = cur(c)
    if not c.pos:
        raise Fail('adl_mk_elem: no file given')
    for a in c.pos:
        rel = relp(c, ws, a)
        if not os.path.isfile(img(ws, rel)):
            raise Fail('adl_mk_elem: file %s does not exist' % img(ws, rel))
        if live(ws, rel):
            raise Fail('adl_mk_elem: %s is already declared' % rel)
        ft = c.opt('-type') or TYPES.get(os.path.splitext(rel)[1][1:])
        if ft not in ('txt', 'bin'):
            raise Fail('adl_mk_elem: unknown type for %s: give -type txt or -type bin' % rel)
        copy(img(ws, rel), vpath(c, ws['name'], rel))
        declare(c, ws, rel, 'FILE', ftype=ft, resp=c.opt('-resp'))
        print('Element %s created (%s)' % (rel, ft))
    save(c, ws)

def c_ls_type(c):
    emit(c, ['%s;%s' % kv for kv in sorted(TYPES.items())])

def c_ls_out(c):
    ws = cur(c)
    rels = sorted(r for r, e in ws['elems'].items() if not e.get('removed'))
    if c.pos:
        r = relp(c, ws, c.pos[0])
        if not live(ws, r):
            emit(c, [])
            raise Fail('%s is not declared in workspace %s' % (r, ws['name']))
        rels = [r]
    lines = []
    for r in rels:
        e = ws['elems'][r]
        if e['type'] != 'FILE':
            lines.append('DIR;%s;%s' % (r, e['type']))
        else:
            co = ws['cos'].get(r, {}).get('kind')
            lines.append('FILE;%s;%s;%d;%d;%d' % (r, e.get('ftype') or 'txt', e.get('ver', 1),
                                                  co == 'OFFICIAL', co == 'PRIVATE'))
    emit(c, lines)

# ---------------------------------------------------------------- check-out / check-in
def checkout(c, kind):
    ws = cur(c)
    for r in files_of(c, ws, c.pos):
        if r in ws['cos']:
            print('%s is already checked out' % r)
            continue
        ws['cos'][r] = {'kind': kind, 'date': now(), 'user': c.user}
        src = img(ws, r) if os.path.isfile(img(ws, r)) else vpath(c, ws['name'], r)
        copy(src, vpath(c, ws['name'], r, 'co'))
        print('%s checked out (%s)' % (r, 'public' if kind == 'OFFICIAL' else 'private'))
    save(c, ws)

def uncheckout(c, kind=None):
    ws = cur(c)
    for r in files_of(c, ws, c.pos):
        co = ws['cos'].get(r)
        if not co or (kind and co['kind'] != kind):
            raise Fail('%s is not %schecked out' % (r, 'privately ' if kind else ''))
        unco_file(c, ws, r)
        print('Check-out of %s cancelled' % r)
    save(c, ws)

def c_ci(c):
    ws = cur(c)
    for r in files_of(c, ws, c.pos):
        if not os.path.isfile(img(ws, r)):
            raise Fail('adl_ci: %s is missing on disk' % img(ws, r))
        if read(img(ws, r)) != read(vpath(c, ws['name'], r)):
            copy(img(ws, r), vpath(c, ws['name'], r))
            ws['elems'][r]['ver'] = ws['elems'][r].get('ver', 1) + 1
            mark(ws, r, 'adl_ci')
            print('%s checked in, version %d' % (r, ws['elems'][r]['ver']))
        else:
            print('%s checked in, unchanged' % r)
        unco_file(c, ws, r, restore=False)
    save(c, ws)

def c_ls_co(c):
    ws = cur(c)
    emit(c, ['CO;%s;%s;%s;%s;%s;%s;%d' % (ws['name'], co['user'], co['date'], r,
                                          ws['elems'][r].get('ftype') or 'txt', co['kind'], ws['elems'][r].get('ver', 1))
             for r, co in sorted(ws['cos'].items())])

def c_rm(c):
    ws = cur(c)
    for a in c.pos:
        rel = relp(c, ws, a)
        if not rel or not live(ws, rel):
            raise Fail('adl_rm: %s is not declared in workspace %s' % (a, ws['name']))
        for k in sorted(under(list(ws['elems']), rel), reverse=True):
            e = ws['elems'][k]
            if e.get('removed'):
                continue
            if e.get('pver') is None:
                drop(c, ws, k)
            else:
                unco_file(c, ws, k, restore=False)
                e['prev'], e['removed'] = e.get('chg'), True
                mark(ws, k, 'adl_rm')
        p = img(ws, rel)
        if os.path.isdir(p):
            shutil.rmtree(p)
        elif os.path.exists(p):
            os.remove(p)
        print('%s removed' % rel)
    save(c, ws)

def c_unrm(c):
    ws = cur(c)
    for a in c.pos:
        rel = relp(c, ws, a)
        keys = [k for k in under(list(ws['elems']), rel) if ws['elems'][k].get('removed')]
        if not keys:
            raise Fail('adl_unrm: %s is not a removed element' % rel)
        for k in sorted(keys):
            e = ws['elems'][k]
            e['removed'] = False
            mark(ws, k, None)
            if e.get('prev'):
                mark(ws, k, e['prev'])
            e.pop('prev', None)
            if e['type'] == 'FILE':
                copy(vpath(c, ws['name'], k), img(ws, k))
            else:
                os.makedirs(img(ws, k), exist_ok=True)
        print('Removal of %s cancelled' % rel)
    save(c, ws)

def c_mv(c):
    ws = cur(c)
    if len(c.pos) < 2:
        raise Fail('#ERR# adl_mv: source and destination required')
    src, dst = relp(c, ws, c.pos[0]), relp(c, ws, c.pos[1])
    if not src or not live(ws, src):
        raise Fail('#ERR# adl_mv: %s is not declared in workspace %s' % (src or c.pos[0], ws['name']))
    if not dst or live(ws, dst) or os.path.isdir(img(ws, dst)):
        raise Fail('#ERR# adl_mv: destination %s already exists' % (dst or c.pos[1]))
    if not os.path.exists(img(ws, src)):
        raise Fail('#ERR# adl_mv: %s is missing on disk' % img(ws, src))
    os.makedirs(os.path.dirname(img(ws, dst)), exist_ok=True)
    os.rename(img(ws, src), img(ws, dst))
    for k in sorted(k for k in under(list(ws['elems']), src) if live(ws, k)):
        nk, e = dst + k[len(src):], ws['elems'][k]
        if e['type'] == 'FILE':
            copy(vpath(c, ws['name'], k), vpath(c, ws['name'], nk))
        co = ws['cos'].get(k)
        unco_file(c, ws, k, restore=False)
        declare(c, ws, nk, e['type'], e.get('ftype'), e.get('resp'))
        if co:
            ws['cos'][nk] = co
            copy(img(ws, nk), vpath(c, ws['name'], nk, 'co'))
        if e.get('pver') is None:
            drop(c, ws, k)
        else:
            e['prev'], e['removed'] = e.get('chg'), True
            mark(ws, k, 'adl_rm')
    ws['moved'][dst] = src
    save(c, ws)
    print('%s moved to %s' % (src, dst))

def c_restore_image(c):
    ws = cur(c)
    for r in files_of(c, ws, c.pos):
        copy(vpath(c, ws['name'], r), img(ws, r))
        print('%s restored from its checked-in version' % r)

def c_forget_chg(c):
    ws = cur(c)
    m = view(c, ws['parent']) if ws.get('parent') else {}
    for a in c.pos:
        rel = relp(c, ws, a)
        keys = [k for k in under(list(ws['elems']), rel)
                if ws['elems'][k].get('chg') or k in ws['cos'] or ws['elems'][k].get('removed')]
        for k in sorted(keys):
            unco_file(c, ws, k, restore=False)
            mark(ws, k, None)
            if k in m:
                take(c, ws, k, *m[k], force=True)
            else:
                del ws['elems'][k]
        print('%d local change(s) of %s forgotten' % (len(keys), rel))
    save(c, ws)

def c_chk(c):
    ws = cur(c)
    E, probs = ws['elems'], []

    def P(code, msg, rel):
        probs.append('adl_%d %s "%s"' % (code, msg, img(ws, rel)))
    for rel, e in sorted(E.items()):
        p = img(ws, rel)
        if e.get('removed'):
            continue
        if e['type'] != 'FILE':
            if not os.path.isdir(p):
                P(4, 'Declared directory missing on disk', rel)
            continue
        data = read(p)
        if data is None:
            P(4, 'Declared element missing on disk', rel)
            continue
        co, same = rel in ws['cos'], data == read(vpath(c, ws['name'], rel))
        if not co and not same:
            P(2, 'Element writable and modified but not checked out', rel)
        if co and same:
            P(3, 'Element checked out but not modified', rel)
        if e.get('ftype') == 'txt' and data and not data.endswith(b'\n'):
            P(9, 'Missing end of line at end of text file', rel)
    dirs = [r for r, e in E.items() if e['type'] != 'FILE' and not e.get('removed')]
    for d, subdirs, files in os.walk(ws['dir']):
        subdirs.sort()
        rd = os.path.relpath(d, ws['dir'])
        rd = '' if rd == '.' else rd
        inside = any(rd == x or rd.startswith(x + '/') for x in dirs)
        for n in subdirs:
            r = rd + '/' + n if rd else n
            if inside and not live(ws, r) and live(ws, rd) and E[rd]['type'] == 'FRAMEWORK':
                P(7, 'Directory of a framework is not a module', r)
            elif inside and not live(ws, r):
                P(1, 'Directory not declared', r)
        for n in sorted(files):
            r = rd + '/' + n if rd else n
            if live(ws, r):
                continue
            if n.endswith('.bak') or n.endswith('~'):
                P(1, 'Backup file present', r)
            elif inside:
                P(1, 'File not declared', r)
    for l in probs:
        print(l)
    print('Check of workspace %s done: %d problem(s) found' % (ws['name'], len(probs)))

# ---------------------------------------------------------------- synchronization
def incoming(c, ws):
    """Changes of the parent not yet in ws: [(rel, action, parent elem or None, holder, merge)]."""
    m = view(c, ws['parent']) if ws.get('parent') else {}
    E, out = ws['elems'], []
    rels = {r for r in m if owner_obj(m, r) in ws['attached']} | {r for r, e in E.items() if e.get('pver') is not None}
    for r in sorted(rels):
        se, h = m.get(r, (None, None))
        we = E.get(r)
        local = bool(we and (we.get('chg') or r in ws['cos']))
        if se and not we:
            act = 'adl_mk_elem'
        elif not se and we and we.get('pver') is not None:
            act, local = 'adl_rm', local and not we.get('removed')
        elif se and we and se['type'] == 'FILE' and we.get('pver') is None:
            if read(vpath(c, h, r)) == read(vpath(c, ws['name'], r)):
                continue
            act, local = 'adl_ci', True
        elif se and we and se['type'] == 'FILE' and se.get('ver') != we.get('pver'):
            act = 'adl_ci'
        else:
            continue
        out.append((r, act, se, h, local))
    return m, out

def c_sync(c):
    ws = cur(c)
    if 'SYNC_CMD_FORBIDDEN' in ws['flags']:
        raise Fail('adl_sync is forbidden in workspace %s: use adl_sync_is' % ws['name'])
    if not ws.get('parent'):
        raise Fail('Workspace %s has no parent to synchronize with' % ws['name'])
    m, chg = incoming(c, ws)
    info = c.absp(c.opt('-merge_info')) if c.opt('-merge_info') else None
    if info:
        open(info, 'w').close()
    if c.has('-simul'):
        lines = []
        for r, act, se, h, merge in chg:
            if merge:
                lines.append('_MERGE_TO_SOLVE;%s;%s' % (r, (se or ws['elems'][r])['type']))
                continue
            e = se or ws['elems'][r]
            lines += ['_SOFT_OBJ;%s;%s' % (r, e['type']),
                      '_VERSION;%s;%s;%s' % (r, ws['elems'].get(r, {}).get('pver') or 0, se.get('ver', 1) if se else 0),
                      '____CREATED;%s;%s;%s;%s' % (h or ws['parent'], e.get('resp') or '-', act,
                                                   (e.get('hist') or [[now()]])[-1][0])]
        emit(c, lines)
        return
    report, merges = ['Synchronization of workspace %s with %s at %s' % (ws['name'], ws['parent'], now())], []
    for r, act, se, h, merge in chg:
        if merge:
            merges.append(r)
            report.append('  merge to solve: %s (%s)' % (r, act))
        elif act == 'adl_rm':
            if ws['elems'][r]['type'] == 'FILE' and os.path.isfile(img(ws, r)):
                os.remove(img(ws, r))
            drop(c, ws, r)
            report.append('  removed: %s' % r)
        else:
            take(c, ws, r, se, h, force=True)
            report.append('  %s: %s' % ('created' if act == 'adl_mk_elem' else 'modified', r))
    ws['merges'] = sorted(set(ws['merges']) | set(merges))
    ws['synced'] = now()
    save(c, ws)
    report.append('%d change(s) applied, %d merge(s) to solve' % (len(chg) - len(merges), len(ws['merges'])))
    emit(c, report)
    if info and ws['merges']:
        with open(info, 'w') as f:
            f.write('RUN_SOLVE_MERGE\n')

def c_sync_is(c):
    ws = cur(c)
    print('Workspace %s is synchronized through integration of %s' % (ws['name'], ws.get('parent') or '-'))

def c_solve_merge(c):
    ws = cur(c)
    m = view(c, ws['parent']) if ws.get('parent') else {}
    for r in ws['merges']:
        e = ws['elems'].get(r)
        if not e:
            continue
        if r in m:
            e['pver'] = m[r][0].get('ver')
            if e['type'] == 'FILE' and read(vpath(c, m[r][1], r)) != read(vpath(c, ws['name'], r)):
                mark(ws, r, e.get('chg') if e.get('chg') == 'adl_rm' else 'adl_ci')
        else:
            e['pver'] = None
            mark(ws, r, None if e.get('removed') else 'adl_mk_elem')
            if e.get('removed'):
                del ws['elems'][r]
    print('%d merge(s) solved keeping the version of workspace %s' % (len(ws['merges']), ws['name']))
    ws['merges'] = []
    save(c, ws)

# ---------------------------------------------------------------- publish / promote
def c_publish(c):
    ws = cur(c)
    if ws['cos']:
        raise Fail('#ERR# %d element(s) still checked out in workspace %s: check them in first'
                   % (len(ws['cos']), ws['name']), out=True)
    n = 0
    for e in ws['elems'].values():
        if e.get('chg'):
            e['pub'], n = True, n + 1
    ws['published'] = now()
    save(c, ws)
    print('%d change(s) published in workspace %s' % (n, ws['name']))

def pending(ws, tree=None):
    return sorted(r for r, e in ws['elems'].items() if e.get('chg') and (not tree or e.get('tree') == tree))

def c_promote(c):
    ws = cur(c)
    t = c.opt('-tree')
    if c.has('-simul'):
        rels = pending(ws, t)
        css = [cs for cs in ws['css'] if not cs.get('promoted')] if c.has('-ds_cs') else []
        incs = {r for cs in css for r in cs['elems']}
        lines = [l for r in rels if r not in incs for l in block(ws, r, 2)]
        for cs in css:
            lines.append(';'.join(['CHANGE_SET', cs['id'], ws['name'], cs['user'], cs['state'], desc(cs),
                                   str(len(cs['elems'])), cs['created'],
                                   'CURRENT' if cs['id'] == ws.get('cur_cs') else 'NOT_CURRENT', ws['trees'][0]]))
            lines += [l for r in sorted(cs['elems']) if r in rels for l in block(ws, r, 2)]
        emit(c, lines)
        return
    if 'PROMOTE_CMD_FORBIDDEN' in ws['flags']:
        raise Fail('adl_promote is forbidden in workspace %s' % ws['name'])
    rels = [r for r in pending(ws, t) if ws['elems'][r].get('pub')]
    left = len(pending(ws, t)) - len(rels)
    if not rels:
        print('Nothing published to promote in workspace %s (%d unpublished change(s))' % (ws['name'], left))
        return
    P = load(c, ws['parent']) if ws.get('parent') else None
    for r in rels:
        e = ws['elems'][r]
        if P:
            pe = P['elems'].get(r)
            if e['chg'] == 'adl_rm':
                if pe:
                    if pe['type'] == 'FILE' and os.path.isfile(img(P, r)):
                        os.remove(img(P, r))
                    if P.get('parent') and pe.get('pver') is not None:
                        pe['removed'] = True
                        mark(P, r, 'adl_rm')
                    else:
                        drop(c, P, r)
            else:
                ne = {k: v for k, v in e.items() if k not in ('chg', 'pub', 'cs', 'removed', 'prev', 'pver')}
                ne.update(ver=(pe or {}).get('ver', 0) + 1, pver=(pe or {}).get('pver'), removed=False)
                P['elems'][r] = ne
                if e['type'] == 'FILE':
                    copy(vpath(c, ws['name'], r), vpath(c, P['name'], r))
                    copy(vpath(c, ws['name'], r), img(P, r))
                else:
                    os.makedirs(img(P, r), exist_ok=True)
                if P.get('parent'):
                    mark(P, r, (pe or {}).get('chg') or ('adl_ci' if ne['pver'] is not None else 'adl_mk_elem'))
                e['pver'] = ne['ver']
        if e['chg'] == 'adl_rm':
            del ws['elems'][r]
        else:
            e.update(chg=None, pub=False)
            e.pop('cs', None)
    for cs in ws['css']:
        if any(r in rels for r in cs['elems']):
            cs.update(state='CLOSED', promoted=True)
            if ws.get('cur_cs') == cs['id']:
                ws['cur_cs'] = None
    pid = '%s_P%d' % (ws['name'], len(ws['promos']) + 1)
    ws['promos'].append({'id': pid, 'date': now(), 'father': ws.get('parent') or '-', 'status': 'PROMOTED',
                         'collect': now(), 'n': len(rels), 'cr': c.opt('-cr') or '-'})
    if P:
        save(c, P)
    save(c, ws)
    print('Promotion %s: %d element(s) promoted from %s to %s%s' % (
        pid, len(rels), ws['name'], ws.get('parent') or '-', ', %d unpublished change(s) left' % left if left else ''))

def promo_line(p):
    return '%s;%s;%s;%s;%s;%d' % (p['id'], p['date'], p['father'], p['status'], p['collect'], p['n'])

def c_ls_promote(c):
    emit(c, [promo_line(p) for p in cur(c)['promos']])

def c_ds_promo(c):
    ws = cur(c)
    want = c.opt('-ws_rev') or (c.pos[0] if c.pos else '')
    lines = [promo_line(p) for p in ws['promos'] if p['id'] == want]
    emit(c, lines)
    if not lines:
        raise Fail('Promotion %s unknown in workspace %s' % (want, ws['name']))

# ---------------------------------------------------------------- change sets
def c_mk_cs(c):
    ws = cur(c)
    ws['ncs'] += 1
    cid = '%s_%d' % (ws['name'], ws['ncs'])
    ws['css'].append({'id': cid, 'desc': c.opt('-desc') or '', 'state': 'OPENED', 'created': now(),
                      'user': c.user, 'elems': {}, 'promoted': False})
    ws['cur_cs'] = cid
    save(c, ws)
    print('Creating the changeset "%s" ...' % cid)

def c_set_cs(c):
    ws = cur(c)
    cs = cs_get(ws, c)
    if c.has('-desc'):
        cs['desc'] = c.opt('-desc') or ''
    if c.name == 'adl_close_cs':
        cs['state'] = 'CLOSED'
        if ws.get('cur_cs') == cs['id']:
            ws['cur_cs'] = None
        print('Change set %s closed' % cs['id'])
    else:
        if cs['state'] != 'OPENED' or cs.get('promoted'):
            raise Fail('Change set %s is closed' % cs['id'])
        if c.name == 'adl_ch_cs':
            ws['cur_cs'] = cs['id']
            print('Current change set is now %s' % cs['id'])
        else:
            print('Change set %s described as "%s"' % (cs['id'], cs.get('desc') or ''))
    save(c, ws)

def c_ls_cs(c):
    ws = cur(c)
    emit(c, ['CHANGE_SET;%s;%s;%s;%s' % (cs['id'], cs['state'], desc(cs), 'TRUE' if cs['id'] == ws.get('cur_cs') else 'FALSE')
             for cs in ws['css'] if c.has('-all') or not cs.get('promoted')])

def c_ds_cs(c):
    ws = cur(c)
    cs = cs_get(ws, c)
    emit(c, [l for r in sorted(cs['elems']) if r in ws['elems'] and ws['elems'][r].get('chg')
             for l in block(ws, r, 1)])

def c_search_cs(c):
    ws = cur(c)
    emit(c, [';'.join(['CHANGE_SET', cs['id'], ws['name'], cs['user'], cs['state'], desc(cs), str(len(cs['elems'])),
                       ws['trees'][0], 'CURRENT' if cs['id'] == ws.get('cur_cs') else 'NOT_CURRENT', cs['created']])
             for cs in ws['css'] if (cs['elems'] or not c.has('-not_empty')) and (c.has('-all') or not cs.get('promoted'))])

def parent_content(c, ws, r):
    m = view(c, ws['parent']) if ws.get('parent') else {}
    return read(vpath(c, m[r][1], r)) if r in m and m[r][0]['type'] == 'FILE' else None

def c_diff_cs(c):
    ws = cur(c)
    cs = cs_get(ws, c)
    rels = [relp(c, ws, c.opt('-sofilt'))] if c.opt('-sofilt') else sorted(cs['elems'])
    for r in rels:
        if r not in cs['elems']:
            raise Fail('%s is not in change set %s' % (r, cs['id']))
        if difftool(c, parent_content(c, ws, r), r, img(ws, r)):
            continue
        udiff(parent_content(c, ws, r), read(vpath(c, ws['name'], r)), '%s/%s' % (ws.get('parent'), r),
              '%s/%s' % (cs['id'], r))

def c_diff_content(c):
    ws = cur(c)
    for r in files_of(c, ws, c.pos):
        if difftool(c, parent_content(c, ws, r), r, img(ws, r)):
            continue
        udiff(parent_content(c, ws, r), read(img(ws, r)), '%s/%s' % (ws.get('parent'), r), '%s/%s' % (ws['name'], r))

def c_gui(c):
    ws = cur(c)
    r = relp(c, ws, c.opt('-chg') or (c.pos[0] if c.pos else ''))
    m = view(c, ws['name'])
    if r not in m and r not in ws['elems']:
        raise Fail('%s is not declared in workspace %s' % (r, ws['name']))
    print('Change history of %s' % r)
    seen = ws['elems'].get(r, {}).get('hist', [])
    for h in seen + [h for h in (m[r][0].get('hist', []) if r in m else []) if h not in seen]:
        print('  %s %s in workspace %s (change set %s)' % tuple(h))

# ---------------------------------------------------------------- import, photo, refresh, levels
def import_tree(c, ws, S, rel):
    keys = [k for k in under(list(S['elems']), rel) if live(S, k)]
    if not rel or not keys:
        raise Fail('%s is not declared in workspace %s' % (rel, S['name']))
    for k in sorted(keys):
        se, we = S['elems'][k], live(ws, k)
        if se['type'] == 'FILE':
            data = read(vpath(c, S['name'], k))
            if we and data == read(vpath(c, ws['name'], k)):
                continue
            unco_file(c, ws, k, restore=False)
            copy(vpath(c, S['name'], k), vpath(c, ws['name'], k))
            copy(vpath(c, S['name'], k), img(ws, k))
            if we:
                we['ver'] = we.get('ver', 1) + 1
                mark(ws, k, 'adl_ci')
                continue
        else:
            os.makedirs(img(ws, k), exist_ok=True)
            if we:
                continue
        declare(c, ws, k, se['type'], se.get('ftype'), se.get('resp'), owner=se.get('owner'))
    return len(keys)

def c_import(c):
    ws = cur(c)
    if not c.opt('-from') or not c.pos:
        raise Fail('adl_import: usage adl_import <element> -from <ws>')
    S = load(c, c.opt('-from'))
    for a in c.pos:
        rel = norm(a).strip('/')
        n = import_tree(c, ws, S, rel if rel in S['elems'] else relp(c, ws, a))
        print('%s imported from workspace %s (%d element(s))' % (rel, S['name'], n))
    save(c, ws)

def c_import_ws(c):
    ws = cur(c)
    if not c.opt('-from'):
        raise Fail('%s: -from <ws> is required' % c.name)
    S = load(c, c.opt('-from'))
    fws = sorted(r for r in S['elems'] if live(S, r) and S['elems'][r]['type'] == 'FRAMEWORK')
    for fw in fws:
        if c.has('-simul'):
            print('Framework %s would be imported from workspace %s' % (fw, S['name']))
        else:
            print('Framework %s imported from workspace %s (%d element(s))' % (fw, S['name'], import_tree(c, ws, S, fw)))
    if not c.has('-simul'):
        save(c, ws)
    print('%d framework(s)%s' % (len(fws), ' to import' if c.has('-simul') else ' imported'))

def c_photo(c):
    ws = cur(c)
    ws['photo'] = now()
    save(c, ws)
    print('Photo of workspace %s taken at %s' % (ws['name'], ws['photo']))

def c_refresh(c):
    ws = cur(c)
    n = 0
    for r, e in sorted(ws['elems'].items()):
        if e.get('removed') or os.path.exists(img(ws, r)):
            continue
        if e['type'] == 'FILE':
            copy(vpath(c, ws['name'], r), img(ws, r))
        else:
            os.makedirs(img(ws, r), exist_ok=True)
        n += 1
    print('Image of workspace %s refreshed: %d element(s) restored' % (ws['name'], n))

def c_mkrtv(c):
    ws = cur(c)
    d, was = img(ws, RTV), os.path.isdir(img(ws, RTV))
    if was:
        shutil.rmtree(d)
    if c.has('-d'):
        print('Runtime view of workspace %s %s: %s' % (ws['name'], 'removed' if was else 'absent', d))
        return
    os.makedirs(d)
    mods = sorted(r for r, e in ws['elems'].items() if e['type'] == 'MODULE' and not e.get('removed'))
    print('Runtime view of workspace %s: %s' % (ws['name'], d))
    for m in mods:
        files = sorted(r for r in under(list(ws['elems']), m) if live(ws, r) and ws['elems'][r]['type'] == 'FILE')
        with open(os.path.join(d, m.replace('/', '.') + '.lst'), 'w') as f:
            f.write(''.join(r + '\n' for r in files))
        print('  %s: %d file(s) in %s' % (m, len(files), m.replace('/', '.') + '.lst'))
    print('%d module(s) in the runtime view' % len(mods))

def levels(c, values=False):
    """Level names; with values, {level: [(NAME, VALUE)]} as its profile sets them."""
    try:
        with open(os.path.join(c.root or '', 'levels')) as f:
            rows = [l.split() for l in f if l.strip()]
    except OSError:
        rows = []
    if values:
        return {r[0]: [tuple(kv.split('=', 1)) for kv in r[1:] if '=' in kv] for r in rows}
    return [r[0] for r in rows]

def c_tck_list(c):
    for lv in levels(c):
        print('%s %s level %s' % (lv, c.opt('-tool') or 'SCM', lv))

def c_tck_profile(c):
    if not c.pos or (levels(c) and c.pos[0] not in levels(c)):
        raise Fail('tck_profile: unknown level %s' % (c.pos[0] if c.pos else ''))
    for k, v in levels(c, True).get(c.pos[0], []):
        c.env[k] = v
    print('TCK level %s' % c.pos[0])

COMMANDS = {
    'adl_mk_ws': c_mk_ws, 'adl_ch_ws': c_ch_ws, 'adl_link_ws': c_link_ws, 'adl_rm_ws': c_rm_ws,
    'adl_ds_ws': c_ds_ws, 'adl_ls_fw': c_ls_fw, 'adl_attach': c_attach, 'adl_detach': c_detach,
    'adl_mk_fw': lambda c: mk_decl(c, 'FRAMEWORK'), 'adl_mk_mod': lambda c: mk_decl(c, 'MODULE'),
    'adl_mk_data': lambda c: mk_decl(c, 'DATA'), 'adl_mk_dir': lambda c: mk_decl(c, 'DIRECTORY'),
    'adl_mk_elem': c_mk_elem, 'adl_ls_type': c_ls_type, 'adl_ls_out': c_ls_out,
    'adl_co': lambda c: checkout(c, 'OFFICIAL'), 'adl_mk_priv': lambda c: checkout(c, 'PRIVATE'),
    'adl_unco': lambda c: uncheckout(c), 'adl_rm_priv': lambda c: uncheckout(c, 'PRIVATE'),
    'adl_ci': c_ci, 'adl_ls_co': c_ls_co, 'adl_rm': c_rm, 'adl_unrm': c_unrm, 'adl_mv': c_mv,
    'adl_restore_image': c_restore_image, 'adl_forget_chg': c_forget_chg, 'adl_chk': c_chk,
    'adl_sync': c_sync, 'adl_sync_is': c_sync_is, 'adl_solve_merge': c_solve_merge,
    'adl_publish': c_publish, 'adl_promote': c_promote, 'adl_ls_promote': c_ls_promote,
    'adl_ds_promo': c_ds_promo, 'adl_mk_cs': c_mk_cs, 'adl_set_cs': c_set_cs, 'adl_close_cs': c_set_cs,
    'adl_ch_cs': c_set_cs, 'adl_ls_cs': c_ls_cs, 'adl_ds_cs': c_ds_cs, 'adl_search_cs': c_search_cs,
    'adl_diff_cs': c_diff_cs, 'adl_diff_content': c_diff_content, 'adl_gui': c_gui, 'adl_import': c_import,
    'adl_import_ws2': c_import_ws, 'vsadl_import_ws': c_import_ws, 'adl_photo': c_photo,
    'adl_refresh': c_refresh, 'mkrtv': c_mkrtv, 'tck_list': c_tck_list, 'tck_profile': c_tck_profile,
}

def lookup(name):
    n = name.lower()
    for ext in ('.bat', '.cmd', '.exe'):
        if n.endswith(ext):
            n = n[:-len(ext)]
    return n if n in COMMANDS else None

def run(name, args, env, cwd=None):
    """Run one command in-process; output on sys.stdout/sys.stderr; returns the exit code."""
    n = lookup(name)
    c = Ctx(n or name, list(args), env, cwd or os.getcwd())
    if c.has('-out'):
        try:
            open(c.absp(c.opt('-out')), 'w').close()
        except OSError as e:
            print('%s: cannot create %s: %s' % (name, c.opt('-out'), e), file=sys.stderr)
            return 1
    try:
        if n is None:
            raise Fail("'%s' is not recognized as an internal or external command" % name)
        if n not in NO_WS and not (n == 'adl_ls_fw' and c.opt('-ws')):
            cur(c)
        COMMANDS[n](c)
        return 0
    except Fail as e:
        sys.stdout.flush()
        print(str(e), file=sys.stdout if e.out else sys.stderr)
        return 1
    except Exception as e:  # keep the interpreter alive and the message short
        print('%s: internal failure: %s' % (name, e), file=sys.stderr)
        return 1
